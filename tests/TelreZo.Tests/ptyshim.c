/* Test support, preloaded into the test host (the test project writes test.runsettings): Mono's SerialPort asks a port for its
 * modem lines (TIOCMGET/TIOCMSET/...) when it opens, which a pseudo-terminal refuses with ENOTTY. Here
 * those calls succeed on a pty with no lines set, so the form can open a pty as its serial port and
 * talk to the test's fake pack on the other end. Every other ioctl goes to libc unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC))
    {
        if (req == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
