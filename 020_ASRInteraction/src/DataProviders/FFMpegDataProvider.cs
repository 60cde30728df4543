/*
 * Adapts a local file to FFMpegInterop's read and seek callbacks, so the decoder reads the file
 * through a FileDataProvider stream. The path constructor opens the file at once, and Dispose
 * closes it. Write always throws NotSupportedException.
 */
using System;
using System.IO;
using FFMpegInterop;

namespace ASRInteraction.DataProviders
{
    public class FFMpegDataProvider : IFFMpegDataProvider, IDisposable
    {
        private readonly FileDataProvider _streamDataProvider;

        public FFMpegDataProvider(string path)
        {
            _streamDataProvider = new FileDataProvider(path);
            _streamDataProvider.OpenStream();
        }

        public FFMpegDataProvider(FileDataProvider provider)
        {
            _streamDataProvider = provider;
        }


        public int Read(byte[] data, long offset, int size)
        {
           var _waveFile = _streamDataProvider.GetBaseStream();
            // offset is an index into data, not a file position. Reading goes on from the stream's
            // current position.
            return _waveFile.Read(data, (int)offset, size);
        }

        public long Seek(long pos, int whence)
        {
            var _waveFile = _streamDataProvider.GetBaseStream();
            var origFlags = (IFFMpegDataProvider.WhenceFlags)whence;
            switch (origFlags)
            {
                case IFFMpegDataProvider.WhenceFlags.SEEK_CUR:
                    return _waveFile.Seek(pos, SeekOrigin.Current);
                case IFFMpegDataProvider.WhenceFlags.SEEK_SET:
                    // A target past the end leaves the position where it is and returns it.
                    return _waveFile.Length < pos ? _waveFile.Position : _waveFile.Seek(pos, SeekOrigin.Begin);
                case IFFMpegDataProvider.WhenceFlags.SEEK_END:
                case IFFMpegDataProvider.WhenceFlags.AVSEEK_SIZE:
                    // End-relative seeks and size queries both return -1. Any other flag falls
                    // through and returns 0.
                    return -1;
            }
            return 0L;
        }

        public int Write(byte[] data, long offset, int size)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            _streamDataProvider.CloseStream();
        }
    }
}
