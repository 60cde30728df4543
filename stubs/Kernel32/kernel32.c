/*
 * Stand-in for the kernel32.dll functions that the program calls under Mono:
 *  - SetDllDirectory, which the add-in (007_TranscrAddin, Connect) calls on its way in to add its
 *    folder to the native DLL search path. Mono already looks for a DllImport's library in the
 *    folder of the assembly that declares it, so the folder only has to exist; as on Windows the
 *    result is nonzero on success, and NULL restores the default search order.
 *  - GetCurrentThreadId (024_RALMEFEN's ThreadClass): the calling thread's id, the kernel's.
 *  - RtlMoveMemory (024_RALMEFEN's BinarySerializator): copies a block, which may overlap.
 *  - GetSystemDefaultLCID (012_SetupUtilNetCmd's CmdHelper): the system locale's id, read from
 *    LANG: Russian 0x0419, English 0x0409, any other or none the invariant locale 0x007F.
 *  - QueryPerformanceFrequency and QueryPerformanceCounter (033_OscillogramBuilder's PerfCounter):
 *    the monotonic clock, counted in nanoseconds.
 * TranscrAddin.dll.config, RALMEFEN.dll.config, SetupUtilNetCmd.dll.config and
 * OscillogramBuilder.dll.config map kernel32.dll here for Mono.
 */
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

int SetDllDirectory(const char *path)
{
    struct stat st;
    if (path == 0)
        return 1;
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

unsigned int GetCurrentThreadId(void)
{
    return (unsigned int)syscall(SYS_gettid);
}

void RtlMoveMemory(void *dest, const void *src, unsigned int size)
{
    memmove(dest, src, size);
}

int GetSystemDefaultLCID(void)
{
    const char *lang = getenv("LANG");
    if (lang != 0 && strncmp(lang, "ru", 2) == 0)
        return 0x0419;
    if (lang != 0 && strncmp(lang, "en", 2) == 0)
        return 0x0409;
    return 0x007F;
}

int QueryPerformanceFrequency(long long *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

int QueryPerformanceCounter(long long *count)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    *count = (long long)now.tv_sec * 1000000000LL + now.tv_nsec;
    return 1;
}
