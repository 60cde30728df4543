/*
 * Opaque 41-byte value type marked UnsafeValueType; Size sets its length.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 41)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock41
{
    private long storage;
}
