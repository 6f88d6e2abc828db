/*
 * Stand-in for the two KERNEL32 functions that PerformanceClock (021) imports, for Linux and Mono.
 * This is not Windows code: it answers from the monotonic clock, counting nanoseconds.
 * Built into libKERNEL32.so beside PhotoView.exe by PhotoView.csproj.
 */
#include <time.h>

int QueryPerformanceCounter(long long *count)
{
    struct timespec ts;
    if (clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
        return 0;
    *count = (long long)ts.tv_sec * 1000000000LL + ts.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(long long *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}
