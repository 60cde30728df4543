/*
 * Opaque 49-byte value type marked UnsafeValueType, with no accessible members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 49)]
internal struct NativeBlock49
{
    private long storage;
}
