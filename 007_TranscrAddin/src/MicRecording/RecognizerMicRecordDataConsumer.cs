/*
 * Collects microphone audio for a recognizer. Each recorded chunk is copied into a blocking queue,
 * which a reader takes through GetDataQueue, and a running byte total is kept. StopRecording marks
 * the queue complete, so a consuming reader finishes once the queue is drained.
 */
using NAudio.Wave;
using System.Collections.Concurrent;

namespace TranscrAddin.MicRecording
{
    public class RecognizerMicRecordDataConsumer : IMicRecordDataConsumer, System.IDisposable
    {
        #region Log
        
        static readonly log4net.ILog Logger = LogLib.Logger.GetLogger("RecognizerMicRecordDataConsumer");

        #endregion

        private readonly BlockingCollection<byte[]> _dataQueue = new BlockingCollection<byte[]>();
        private int _dataLength = 0;
        public int FileLengthInBytes { get { return _dataLength; } }

        public void DataAvailable(object sender, WaveInEventArgs e)
        {
            // Copies only the BytesRecorded part, so each queued array holds exactly the new audio
            // and does not share the event's buffer.
            var rec = new byte[e.BytesRecorded];
            System.Buffer.BlockCopy(e.Buffer, 0, rec, 0, e.BytesRecorded);
            // BlockingCollection.Add throws once CompleteAdding has run, so chunks must not arrive
            // after StopRecording.
            _dataQueue.Add(rec);                      
            // Example: two 3200-byte chunks make FileLengthInBytes 6400.
            _dataLength += e.BytesRecorded;
            Logger.DebugFormat("data enquqeued len = {0}", e.BytesRecorded);
        }

        public void Dispose()
        {
            Logger.DebugFormat("RecognizerMicRecordDataConsumer disposed");
        }

        public void CloseFile()
        {
            Logger.DebugFormat("RecognizerMicRecordDataConsumer file closed");
        }

        public bool IsRecording()
        {
            // Stays true from construction until StopRecording is called.
            return !_dataQueue.IsAddingCompleted;
        }

        public void StopRecording()
        {
            _dataQueue.CompleteAdding();
        }

        internal BlockingCollection<byte[]> GetDataQueue()
        {
            return _dataQueue;
        }
    }
}
