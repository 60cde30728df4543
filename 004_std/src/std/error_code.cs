/*
 * Opaque 16-byte value type; Size sets the length beyond its single long.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 16)]
    [NativeCppClass]
    internal struct error_code
    {
        private long storage;
    }
}
