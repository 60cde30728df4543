using System.Runtime.CompilerServices;

namespace std
{
    /// <summary>
    /// A native byte buffer: its memory and the count of bytes it holds.
    /// </summary>
    [NativeCppClass]
    internal unsafe struct NativeByteBuffer
    {
        public byte* __Data;
        public uint __Length;
    }
}
