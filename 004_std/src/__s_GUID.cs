/*
 * Opaque 16-byte value type marked UnsafeValueType, with no accessible members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 16)]
internal struct __s_GUID
{
    private int storage;
}
