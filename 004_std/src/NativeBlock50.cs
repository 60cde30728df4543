/*
 * Opaque 50-byte value type marked UnsafeValueType; the long only starts its layout.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 50)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock50
{
    private long storage;
}
