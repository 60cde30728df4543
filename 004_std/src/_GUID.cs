/*
 * Opaque 16-byte value type marked UnsafeValueType; it exposes no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 16)]
[NativeCppClass]
internal struct _GUID
{
    private int storage;
}
