/*
 * Opaque eight-byte value type marked as a native C++ class; it exposes no members.
 */
namespace CrtImplementationDetails
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
    [NativeCppClass]
    public struct LanguageSupport
    {
        private long storage;
    }
}
