/*
 * Opaque 28-byte value type; its int field fills only part of it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 28)]
[NativeCppClass]
internal struct NativeBlock28
{
    private int storage;
}
