/*
 * Writes microphone audio into a new WAV file. The constructor accepts only WAV settings and opens
 * the file with a format built from the sample rate and channel count. DataAvailable appends each
 * recorded chunk, and Dispose flushes and closes the writer and the stream. Writes and disposal
 * share one lock, so a chunk write and the close never overlap.
 */
using System;
using System.IO;
using NAudio.Wave;

namespace TranscrAddin.MicRecording
{
    class WavFileMicRecordDataConsumer : IMicRecordDataConsumer, IDisposable
    {
        private readonly Stream _fileStream;
        private readonly WaveFileWriter _waveFileWriter;
        private readonly object _lock = new object();

        public WavFileMicRecordDataConsumer(MicRecSettings micRecOptions, string filepath)
        {
            if (micRecOptions.SndFormat != MicRecSettings.WaveFileFormat.Wav)
                throw new Exception("Recording is supported only in wave format!!");

            // FileMode.CreateNew throws if the file already exists, so an earlier recording is
            // never overwritten.
            this._fileStream = File.Open(filepath, FileMode.CreateNew);
            this._waveFileWriter = new WaveFileWriter(_fileStream,
                new WaveFormat(micRecOptions.SampleRate, (int) micRecOptions.ChannelsCount));
        }

        public void DataAvailable(object sender,WaveInEventArgs e)
        {
            // Only BytesRecorded bytes are written, because the event buffer can be larger than
            // the data actually captured.
            lock(_lock)
                _waveFileWriter.Write(e.Buffer, 0, e.BytesRecorded);
        }

        public void StopRecording()
        {
            return;
        }

        public void Dispose()
        {
            if (_waveFileWriter != null)
            {
                lock (_lock)
                {
                    _waveFileWriter.Flush();
                    _waveFileWriter.Close();

                    _fileStream.Close();
                    _fileStream.Dispose();
                }
            }
        }
    }
}
