using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The native input sound-file stream; opaque, held by pointer only.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
internal struct InputSoundFileStream
{
    private long storage;
}

/// <summary>
/// The native output sound-file stream; opaque, held by pointer only.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
internal struct OutBaseAudioFileStream
{
    private long storage;
}

/// <summary>
/// The native wave-file chunk reader; opaque, held by pointer only.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None, Size = 8)]
internal struct WaveFileChunkReader
{
    private long storage;
}
