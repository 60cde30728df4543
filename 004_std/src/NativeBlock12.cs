/*
 * Opaque twelve-byte value type; StructLayout Size, not the int, sets its length.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 12)]
[NativeCppClass]
internal struct NativeBlock12
{
    private int storage;
}
