/*
 * Wraps a read-only file stream that is opened on demand. OpenStream logs a failure and returns
 * false instead of throwing. ReadData always fills the buffer from index 0.
 */
using System;
using System.IO;
using log4net;
using LogLib;

namespace ASRInteraction.DataProviders
{
    public class FileDataProvider
    {
        private readonly string _path;
        private static readonly ILog Logger = LogLib.Logger.GetLogger("FileDataProvider");
        private Stream _waveFile;

        public FileDataProvider(string path)
        {
            _path = path;
        }

        public bool OpenStream()
        {
            try
            {
                _waveFile = File.OpenRead(_path);
            }
            catch (Exception ex)
            {
                Logger.Error("Cannot open file " + _path, ex);
                return false;
            }

            return true;
        }

        public int ReadData(byte[] buffer, int count)
        {
            return _waveFile.Read(buffer, 0, count);
        }

        public void CloseStream()
        {
            if (_waveFile == null)
            {
                // Returns quietly when the stream was never opened.
                return;
            }
            _waveFile.Flush();
            _waveFile.Close();
            _waveFile.Dispose();
        }

        public bool IsDataAvailable
        {
            get
            {
                // Needs an opened stream. It is true while unread bytes remain.
                return _waveFile.Position < _waveFile.Length;
            }
        }

        public Stream GetBaseStream()
        {
            // Exposes the stream itself, so FFMpegDataProvider can seek and read at any position.
            return _waveFile;
        }
    }
}
