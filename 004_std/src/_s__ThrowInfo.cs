/*
 * Opaque 28-byte value type; its int field only fills the layout.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 28)]
[NativeCppClass]
internal struct _s__ThrowInfo
{
    private int storage;
}
