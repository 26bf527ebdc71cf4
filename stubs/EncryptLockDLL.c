/*
 * Stand-in for the encryption dongle's library EncryptLockDLL.dll.
 *
 * The dongle and its library can't be had here. This stand-in finds no lock:
 * every query answers false, exactly as the real library does on a machine with
 * no dongle plugged in. It holds no key and never lets the check pass.
 * Mono reaches it through the <dllmap> in GlobalServer.dll.config.
 */
#include <string.h>

int InitEncryptLock(const char *szKeyNo, const char *szCustomerNo, const char *szAppName) { return 0; }

int GetCurrentIfCanUse(char *pErrorInfo)
{
    strcpy(pErrorInfo, "No encryption lock found.");
    return 0;
}

int SetLockPara(const char *szKeyNo, const char *szCustomerNo, const char *szAppName) { return 0; }

void ExitEncryptLock(void) { }

int GetAppName(unsigned char *szAppName) { return 0; }

int GetEncryptLockInfo(unsigned char *szKeyNo, unsigned char *szCustomerNo, unsigned char *szAppName) { return 0; }
