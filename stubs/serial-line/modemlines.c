/*
 * Stand-in for the modem lines of a serial cable, for a pseudo-terminal that socat makes in place
 * of a serial port. A pty has no modem lines, so the modem-line ioctls (TIOCMGET, TIOCMSET,
 * TIOCMBIS, TIOCMBIC) fail on it, and Mono's SerialPort with them. Loaded with LD_PRELOAD, this
 * answers those ioctls where the device refuses them: the lines the program sets are kept, and
 * CTS and DSR are always reported raised, as by an embosser that is ready. Every other call is
 * passed through unchanged.
 *
 * Build: gcc -shared -fPIC -o modemlines.so modemlines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list arguments;
    int *argument;
    int result;

    va_start(arguments, request);
    argument = va_arg(arguments, int *);
    va_end(arguments);
    if (real_ioctl == NULL)
        real_ioctl = (int (*)(int, unsigned long, ...)) dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, argument);
    if (result != -1 || (errno != ENOTTY && errno != EINVAL))
        return result;

    switch (request)
    {
    case TIOCMGET:
        *argument = lines | TIOCM_CTS | TIOCM_DSR;
        return 0;
    case TIOCMSET:
        lines = *argument;
        return 0;
    case TIOCMBIS:
        lines |= *argument;
        return 0;
    case TIOCMBIC:
        lines &= ~*argument;
        return 0;
    }
    return result;
}
