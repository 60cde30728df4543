/*
 * Stand-in for the one kernel32.dll function that the add-in (007_TranscrAddin, Connect) calls on
 * its way in: SetDllDirectory, which adds the add-in's folder to the native DLL search path.
 * TranscrAddin.dll.config maps Kernel32.dll here for Mono. Mono already looks for a DllImport's
 * library in the folder of the assembly that declares it, so the folder only has to exist; as on
 * Windows the result is nonzero on success, and NULL restores the default search order.
 */
#include <sys/stat.h>

int SetDllDirectory(const char *path)
{
    struct stat st;
    if (path == 0)
        return 1;
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}
