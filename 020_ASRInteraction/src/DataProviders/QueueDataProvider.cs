/*
 * Feeds a recognizer from a blocking queue that another thread fills. ReadData takes a ready block
 * without waiting and returns its byte length. When the queue is empty or completed, it returns 0
 * with a null buffer. Callers therefore loop on IsDataAvailable, which turns false only after
 * adding is completed and the queue is drained.
 */
using System;
using System.Collections.Concurrent;
using log4net;
using LogLib;

namespace ASRInteraction.DataProviders
{
    public class QueueDataProvider : IStreamDataProvider
    {
        private static readonly ILog Logger = LogLib.Logger.GetLogger("QueueDataProvider");

        private readonly BlockingCollection<byte[]> _recognizerDataProvider;

        public QueueDataProvider(BlockingCollection<byte[]> recognizerDataProvider)
        {
            _recognizerDataProvider = recognizerDataProvider;
        }

        public bool OpenStream()
        {
            // Opening succeeds as long as the producer has not finished and emptied the queue.
            return IsDataAvailable;
        }

        public int ReadData(out byte[] buffer, int count)
        {
            try
            {
                if (!_recognizerDataProvider.IsCompleted)
                {
                    if (_recognizerDataProvider.TryTake(out buffer))
                    {
                        return buffer.Length;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as an empty read.
                Logger.Error(ex);
            }
            buffer = null;
            return 0;
        }

        public void CloseStream()
        {
        }

        public bool IsDataAvailable
        {
            get { return !_recognizerDataProvider.IsCompleted; }
        }
    }
}
