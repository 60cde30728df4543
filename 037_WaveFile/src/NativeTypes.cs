using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The native wave file object; its first field is the tWAVEFORMATEX pointer of the open file.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 200)]
internal struct CWaveFile
{
    private long storage;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 18)]
internal struct tWAVEFORMATEX
{
    private short storage;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HMMIO__
{
    private int storage;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HRSRC__
{
    private int storage;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal struct _MMIOINFO
{
    private long storage;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct _MMCKINFO
{
    private int storage;
}

/// <summary>
/// A slot holding a GCHandle (gcroot): 8 bytes, read as a long.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct GcHandleSlot
{
    private long storage;
}

/// <summary>
/// Marks this module, whose handle resolves the module's method tokens.
/// </summary>
internal class ThisModule
{
}
