/*
 * Opaque 36-byte value type whose length comes from StructLayout Size alone.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 36)]
[NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int storage;
}
