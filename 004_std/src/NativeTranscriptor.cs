/*
 * Opaque 16-byte value, the size Transcriptor allocates, with a nested opaque 104-byte Params
 * type. Neither exposes any fields.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 16)]
public struct NativeTranscriptor
{
    [CLSCompliant(false)]
    [UnsafeValueType]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 104)]
    public struct Params
    {
        private long storage;
    }
    private long storage;
}
