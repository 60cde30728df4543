/*
 * Opaque eight-byte value type marked as a native C++ class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
internal struct IUnknown
{
    private long storage;
}
