/*
 * Opaque 32-byte value type marked UnsafeValueType; StructLayout Size sets its full length.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 32)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct NativeRecord32A
    {
        private long storage;
    }
}
