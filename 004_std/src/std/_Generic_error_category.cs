/*
 * Opaque eight-byte value type in std; it exposes no fields or methods.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
    [NativeCppClass]
    internal struct _Generic_error_category
    {
        private long storage;
    }
}
