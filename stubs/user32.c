/*
 * Stand-in for user32.dll's GetForegroundWindow, the one Windows call that
 * CCommServer.CheckKeyBlackList makes for the owner of its message box.
 * There is no foreground window to name here: it answers 0 (no owner).
 * Mono reaches it through the <dllmap> in GlobalServer.dll.config.
 */
void *GetForegroundWindow(void) { return 0; }
