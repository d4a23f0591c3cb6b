/* Stand-in for a real serial port's modem lines, loaded with LD_PRELOAD: not part of the updater.
   Mono's SerialPort sets DTR/RTS with ioctl TIOCMGET/TIOCMSET, which a pseudo-terminal refuses (ENOTTY).
   Here those two calls, when refused so, keep the lines' bits in a variable of their own and succeed,
   so that the updater opens a socat pseudo-terminal that plays the board's serial line. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modem_lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = modem_lines;
        else
            modem_lines = *(int *)arg;
        return 0;
    }
    return result;
}
