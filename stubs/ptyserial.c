/*
 * Stand-in for a serial port's modem lines, loaded with LD_PRELOAD.
 *
 * Mono's SerialPort reads and sets the modem lines (TIOCMGET, TIOCMSET, TIOCMBIS,
 * TIOCMBIC) when it opens a port; a pseudo-terminal has no modem lines and the
 * kernel answers "Inappropriate ioctl for device", so Open() fails. This library
 * answers those four requests on a pty as if the lines were there (all set), and
 * hands every other ioctl to the C library unchanged.
 *
 * A pty takes no parity bit either: the kernel drops PARENB, and tcsetattr, which
 * reads the settings back, answers EINVAL, so a second Open() with parity Even or
 * Odd fails. On a pty, such a tcsetattr is done again without the parity bit.
 *
 * build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    }
    return result;
}

int tcsetattr(int fd, int actions, const struct termios *settings)
{
    static int (*real_tcsetattr)(int, int, const struct termios *) = 0;
    struct termios no_parity;
    char *name;
    int result;

    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    result = real_tcsetattr(fd, actions, settings);
    if (result == -1 && errno == EINVAL && (settings->c_cflag & PARENB) &&
        (name = ttyname(fd)) != 0 && strncmp(name, "/dev/pts/", 9) == 0) {
        no_parity = *settings;
        no_parity.c_cflag &= ~(PARENB | PARODD);
        result = real_tcsetattr(fd, actions, &no_parity);
    }
    return result;
}
