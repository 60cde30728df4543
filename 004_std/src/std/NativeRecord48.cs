/*
 * Opaque 48-byte value type marked UnsafeValueType; its long field fills only part of it.
 */
namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 48)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct NativeRecord48
    {
        private long storage;
    }
}
