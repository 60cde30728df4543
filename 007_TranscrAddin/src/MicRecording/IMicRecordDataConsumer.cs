/*
 * Consumer of recorded audio buffers that must be disposed after use.
 */
using System;
using NAudio.Wave;

namespace TranscrAddin.MicRecording
{
    internal interface IMicRecordDataConsumer : IDisposable
    {
        /// <summary>
        /// The signature matches NAudio's WaveIn DataAvailable event, so this method can be
        /// subscribed to it directly.
        /// </summary>
        void DataAvailable(object sender, WaveInEventArgs e);
        void StopRecording();
    }
}
