/*
 * Opaque 51-byte value type marked UnsafeValueType; it exposes no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 51)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock51
{
    private long storage;
}
