/*
 * Stand-in for the kernel32.dll functions that the program calls under Mono:
 *  - SetDllDirectory, which the add-in (007_TranscrAddin, Connect) calls on its way in to add its
 *    folder to the native DLL search path. Mono already looks for a DllImport's library in the
 *    folder of the assembly that declares it, so the folder only has to exist; as on Windows the
 *    result is nonzero on success, and NULL restores the default search order.
 *  - GetCurrentThreadId (024_RALMEFEN's ThreadClass): the calling thread's id, the kernel's.
 *  - RtlMoveMemory (024_RALMEFEN's BinarySerializator): copies a block, which may overlap.
 * TranscrAddin.dll.config and RALMEFEN.dll.config map kernel32.dll here for Mono.
 */
#include <string.h>
#include <sys/stat.h>
#include <sys/syscall.h>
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
