/*
 * Opaque 36-byte value type marked UnsafeValueType; StructLayout Size sets its length.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 36)]
internal struct _s__RTTIBaseClassDescriptor2
{
    private int storage;
}
