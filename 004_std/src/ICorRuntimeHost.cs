/*
 * Opaque eight-byte value type with no members beyond its private long.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
internal struct ICorRuntimeHost
{
    private long storage;
}
