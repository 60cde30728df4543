/*
 * Abstract base for readers built on a native packet source held in the inherited _reader. It
 * offers a static factory hook for data providers, a metadata map, a notification event, and
 * stream, proceed and seek calls on the native reader. Dispose(true) runs DisposeManaged, which
 * clears and drops the collections, marks the instance disposed and then calls DisposeUnmanaged.
 * Dispose(false) runs DisposeUnmanaged directly, which warns and calls Dispose() if the instance
 * was never marked disposed. Either path finishes in a finally block that calls the base Dispose
 * with the same flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;

using dbg = System.Diagnostics;

namespace FFMpegInterop
{
    public unsafe abstract partial class FFMpegInteropBase : PacketSource
    {
        /// <summary>
        /// Static and shared by every instance; SetFactory must be called before Make, because Make
        /// dereferences it directly.
        /// </summary>
        private static IFFMpegDataFactory _factory;

        /// <summary>
        /// Never set in this class; it defaults to false, so SessionActive reports true until
        /// something sets it.
        /// </summary>
        protected bool _lSessionClosed;
        protected Dictionary<int, FFilterGraph> _grafReferenceStorage;
        protected IFFMpegLogger _logger;
        protected Dictionary<string, string> _metadata;
        private bool _isDisposed;

        public static void SetFactory(IFFMpegDataFactory factory)
        {
            _factory = factory;
        }

        public static IFFMpegDataProvider Make(string url)
        {
            return _factory.Make(url);
        }

        public static int ErrorEof()
        {
            // Exposes the EndOfFile code as an int so callers can compare it against raw native
            // return values.
            return (int)FFMpegException.ErrorCode.EndOfFile;
        }

        public FFMpegInteropBase()
        {
            _isDisposed = false;

            var logger = Logging.GetLogger();
            if (logger != null)
            {
                logger.PrintDebug("FFMpegInteropBase::FFMpegInteropBase()");
            }
            _grafReferenceStorage = new Dictionary<int, FFilterGraph>();
            _metadata = new Dictionary<string, string>();
            _logger = Logging.GetLogger();
        }

        private void DisposeManaged()
        {
            // A second call only logs a warning and returns, so the collections, which are already
            // null, are not touched again.
            if (_isDisposed)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintWarning("FFMpegInteropBase is disposed twice!");
                }
                return;
            }

            _grafReferenceStorage.Clear();
            IDisposable storage = _grafReferenceStorage as IDisposable;
            if (storage != null)
                storage.Dispose();
            // After disposal both maps are null, so GetMetadata then returns null.
            _grafReferenceStorage = null;

            _metadata.Clear();
            IDisposable metadata = _metadata as IDisposable;
            if (metadata != null)
                metadata.Dispose();
            _metadata = null;

            _logger = null;
            // The flag is set before DisposeUnmanaged so its not-disposed branch is skipped and
            // only ReleaseUnmanagedData runs.
            _isDisposed = true;
            DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
            // This branch is reached when Dispose(false) runs without a prior explicit disposal;
            // it warns and calls Dispose() before releasing.
            if (!_isDisposed)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintWarning("FFMpegInteropBase is not disposed explicitly!");
                }
                Dispose();
            }
            ReleaseUnmanagedData();
        }

        // required to enable derived classes raise correponding events
        // and to avoid direct access to this class members
        // encapsulate delegates declarations and do it protected!
        protected void raise_NotifyDelegate(string value0, string value1, string value2)
        {
            // Local snapshot of the event, so the null check and the invocation see the same
            // delegate.
            OnNotifyDelegate local = NotifyDelegate;
            if (local != null)
                local(value0, value1, value2);
        }

        // collection/listener/observer pattern
        public event OnNotifyDelegate NotifyDelegate;


        /// <summary>
        /// Plain record of a stream index, class name and key/value pair, with public fields and no
        /// validation.
        /// </summary>
        public class NotifyRecord
        {
            public int _sid;
            public string _className;
            public string _key;
            public string _value;
        }

        // friend-my
        internal FFMpegWrapper.URL_Reader* NativeReader
        {
            get
            {
                FFMpegWrapper.Pkt_Source* native = _reader;
                if(native == null){
                    // Code 0 matches no named ErrorCode, so Cause holds an unnamed value.
                    throw new FFMpegException("Can't get not initialized reader.", 0);
                }
                // Inherited Pkt_Source pointer reinterpreted as a URL_Reader pointer for callers
                // in the same assembly.
                return (FFMpegWrapper.URL_Reader*)native;
            }
        }

        public void Open(string url, string mime)
        {
            // Forwards with a null third argument.
            Open(url, mime, null);
        }

        /// <summary>
        /// The shorter overloads below fill the trailing string arguments with null and forward.
        /// </summary>
        public void AddStreamAudio(int idx, FFilterGraphAudio graph, Boolean lLive, string fin)
        {
            AddStreamAudio(idx, graph, lLive, fin, null);
        }
        public void AddStreamAudio(int idx, FFilterGraphAudio graph, Boolean lLive)
        {
            AddStreamAudio(idx, graph, lLive, null, null);
        }
        public void AddStreamVideo(int idx, FFilterGraphVideo graph, Boolean lLive, string fin)
        {
            AddStreamVideo(idx, graph, lLive, fin, null);
        }
        public void AddStreamVideo(int idx, FFilterGraphVideo graph, Boolean lLive)
        {
            AddStreamVideo(idx, graph, lLive, null, null);
        }
        public void RepleaceGraphAudio(int idx, FFilterGraphAudio graph, string fin)
        {
            RepleaceGraphAudio(idx, graph, fin, null);
        }
        public void RepleaceGraphAudio(int idx, FFilterGraphAudio graph)
        {
            RepleaceGraphAudio(idx, graph, null, null);
        }
        public void RepleaceGraphVideo(int idx, FFilterGraphVideo graph, string fin)
        {
            RepleaceGraphVideo(idx, graph, fin, null);
        }
        public void RepleaceGraphVideo(int idx, FFilterGraphVideo graph)
        {
            RepleaceGraphVideo(idx, graph, null, null);
        }

        public int Proceed()
        {
            // _reader is cast to a URL_Reader pointer, and the native result is returned
            // unchanged.
            return Module1.CloseUrlReader((FFMpegWrapper.URL_Reader*)_reader);
        }

        public int ProceedStream(int idx)
        {
            // The stream index is passed through, and the native result is returned unchanged.
            return Module1.SetUrlReaderOption((FFMpegWrapper.URL_Reader*)_reader, idx);
        }

        public Boolean SessionActive()
        {
            return !_lSessionClosed;
        }

        public void SeekOnTime(double posInSec, int streamId, Boolean seekAny)
        {
            FFMpegWrapper.Pkt_Source* reader = _reader;
            // A missing reader raises a plain Exception, not FFMpegException.
            if (reader == null)
            {
                throw new Exception("Error. Not opened media.");
            }
            Module1.SeekUrlReader((FFMpegWrapper.URL_Reader*)reader, posInSec, streamId, seekAny);
        }

        /// <summary>
        /// This overload takes a raw timestamp for the stream instead of a time in seconds.
        /// </summary>
        public void SeekOnTime(int streamId, long ts)
        {
            FFMpegWrapper.Pkt_Source* reader = _reader;
            if (reader == null)
            {
                throw new Exception("Error. Not opened media.");
            }
            Module1.SeekUrlReader((FFMpegWrapper.URL_Reader*)reader, streamId, ts);
        }

        public Dictionary<string, string> GetMetadata()
        {
            // Returns the live dictionary, not a copy, so caller edits change this instance's
            // metadata.
            return this._metadata;
        }

        protected static VideoFrame CreateVideoFrameManaged(FFMpegWrapper.VideoFrameUnmanaged* frame)
        {
            VideoFrame res = new VideoFrame();
            // The unmanaged frame pointer is reinterpreted as AVFrameU* and handed to Take.
            res.Take((FFMpegWrapper.AVFrameU*)frame);

            return res;
        }

        internal void SetNotDisposed()
        {
            // Clearing the flag lets DisposeManaged run fully again; the base flag is reset as
            // well.
            _isDisposed = false;

            base.SetNotDisposed();
        }

        private void ReleaseUnmanagedData()
        {
            var logger = Logging.GetLogger();
            if (logger != null)
            {
                logger.PrintDebug("FFMpegInteropBase::ReleaseUnmanagedData()");
            }
        }

        protected override void Dispose(bool c)
        {
            if (c)
            {
                try
                {
                    // The finally block makes sure base disposal still runs if DisposeManaged
                    // throws.
                    DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    // The same guarantee holds on the unmanaged path.
                    DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
} // namespace FFMpegInterop
