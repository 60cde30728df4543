using System;
using SoundFileLib;

internal static class Module1
{
    /// <summary>
    /// The native open: a stream over the named file, or null when the file can't be read.
    /// </summary>
    internal static unsafe InputSoundFileStream* OpenInputSoundFileStream(char* _name)
    {
        return (InputSoundFileStream*)InputSoundFile.Open(new string(_name)).ToPointer();
    }
}
