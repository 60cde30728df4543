/*
 * Gives a 32-byte opaque native block a static initializer that passes its pointer, true and zero
 * to Module1.ResetNativeBlock32.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct NativeBlock32
    {
        private long storage;

        public static unsafe void InitializeNative(NativeBlock32* A_0)
        {
            Module1.ResetNativeBlock32(A_0, true, 0uL);
        }
    }
}
