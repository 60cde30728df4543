/*
 * Defines byte-level I/O callbacks. A provider reads, writes and seeks by offset, an extended
 * provider exchanges UnmanagedBuffer objects, and a factory makes a provider for a URL string.
 */
using System;

namespace FFMpegInterop
{
    public interface IFFMpegDataProvider : IDisposable
    {
        /// <summary>
        /// SEEK_SET is 0, so it can't be tested as a flag bit, and AVSEEK_DATA (3) equals CUR |
        /// END.
        /// </summary>
        [System.Flags]
        enum WhenceFlags
        {
            AVSEEK_SET = 0x0000, //SEEK_SET,
            AVSEEK_CUR = 0x0001, //SEEK_CUR,
            AVSEEK_END = 0x0002, //SEEK_END,
            AVSEEK_DATA = 0x0003,
            AVSEEK_HOLE = 0x0004,
            AVSEEK_FORCE = 0x20000,
            AVSEEK_SIZE = 0x10000,
            SEEK_SET = AVSEEK_SET,
            SEEK_CUR = AVSEEK_CUR,
            SEEK_END = AVSEEK_END,
        };

        int Read(byte[] data, long offset, int size);

        int Write(byte[] data, long offset, int size);

        /// <summary>
        /// whence is a plain int, so WhenceFlags values must be cast before passing.
        /// </summary>
        long Seek(long pos, int whence);
    }

    public interface IFFMpegDataProviderExtended : IFFMpegDataProvider
    {
        int Write(UnmanagedBuffer buf);
        int Read(out UnmanagedBuffer buf);
    }

    public interface IFFMpegDataFactory
    {
        IFFMpegDataProvider Make(string url);
    }
}
