/*
 * Opaque eight-byte value type holding a nested eight-byte type, id; neither exposes members.
 */
using System;

namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
    [NativeCppClass]
    internal struct locale
    {
        private long storage;

        /// <summary>
        /// Declared non-CLS-compliant; it holds only a private long.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
        [NativeCppClass]
        [CLSCompliant(false)]
        public struct id
        {
            private long storage;
        }
    }
}
