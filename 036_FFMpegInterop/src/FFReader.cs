/*
 * Plays media from a URL through a native URL reader and delivers decoded frames to managed code.
 * The constructor creates a native data owner bound to this instance, and the MakeNativeSource
 * override then opens the URL reader with that owner and stores it in the inherited _reader. Each
 * control method checks _reader first; when the reader is not open, it logs a warning and returns
 * a fallback instead of calling native code. Disposal clears the consumers, marks this class
 * disposed, frees the owner's handle and deletes the owner, and then hands control to the base
 * dispose chain.
 */
using System;
using System.Runtime;

using dbg = System.Diagnostics;

namespace FFMpegInterop{
    public unsafe class FFReader : FFMpegInteropBase, IOwnerSource
    {
        /// <summary>
        /// Freed and reset to null in ReleaseUnmanagedData.
        /// </summary>
        protected DataOwner* _dataOwner;
        protected Action<AudioFrame> _audioConsumer;
        protected Action<VideoFrame> _videoConsumer;
        /// <summary>
        /// Separate from the base class's private flag, so each class tracks its own disposal.
        /// </summary>
        private bool _isDisposed;

        public FFReader()
        {
            DataOwner* native = (DataOwner*)Module1.AllocateMemory((uint)sizeof(DataOwner));
            // Null if the allocation fails; MakeNativeSource then opens the reader with that null
            // owner.
            _dataOwner = native != null ? Module1.CreateDataOwner(native, this) : null;
        }

        private void DisposeManaged()
        {
            if (_isDisposed)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintWarning("FFReader is disposed twice!");
                }
                return;
            }
            // With the consumers cleared, any later OnAudioFrame or OnVideoFrame call falls
            // through to the events.
            _audioConsumer = null;
            _videoConsumer = null;
            _isDisposed = true;
            // The owner is released directly here, not through DisposeUnmanaged.
            ReleaseUnmanagedData();
        }

        private void DisposeUnmanaged()
        {
            // Dispose(false) without an earlier explicit disposal warns and calls Dispose() before
            // releasing.
            if (!_isDisposed)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintWarning("FFReader is not disposed explicitly!");
                }
                Dispose();
            }
            ReleaseUnmanagedData();
        }

        // required to enable derived classes raise correponding events
        // and to avoid direct access to this class members
        // encapsulate delegates declarations and do it protected!
        protected void raise_AudioFrameReady(AudioFrame value0)
        {
            // Local snapshot of the event, so the null check and the invocation see the same
            // delegate.
            OnAudioFrameDelegate local = AudioFrameReady;
            if (local != null)
                local(value0);
        }

        // required to enable derived classes raise correponding events
        // and to avoid direct access to this class members
        // encapsulate delegates declarations and do it protected!
        protected void raise_VideoFrameReady(VideoFrame value0)
        {
            OnVideoFrameDelegate local = VideoFrameReady;
            if (local != null)
                local(value0);
        }

        [Obsolete("Use SetFrameConsumer instead")]
        public event OnAudioFrameDelegate AudioFrameReady;
        [Obsolete("Use SetFrameConsumer instead")]
        public event OnVideoFrameDelegate VideoFrameReady;

        public void SetFrameConsumer(Action<VideoFrame> consumer)
        {
            // Passing null turns delivery back over to VideoFrameReady.
            _videoConsumer = consumer;
        }

        public void SetFrameConsumer(Action<AudioFrame> consumer)
        {
            _audioConsumer = consumer;
        }

        public void Loop(Boolean loop)
        {
            // Checking _reader before using NativeReader turns a not-opened reader into a warning
            // and a no-op, instead of the FFMpegException that NativeReader throws.
            if(_reader == null){
                var logger = Logging.GetLogger();
                if(logger != null) logger.PrintWarning("FFReader::Loop() - trying to set loop not opened reader");
                return;
            }
            Module1.SetUrlReaderFlag(NativeReader, loop);
        }

        public void DropAll(Boolean drop)
        {
            if(_reader == null){
                var logger = Logging.GetLogger();
                if(logger != null) logger.PrintWarning("FFReader::Drop() - trying to set drop not opened reader");
                return;
            }
            Module1.SetUrlReaderEnabled(NativeReader, drop);
        }

        public Boolean FlushStream(int idx)
        {
            if(_reader == null){
                var logger = Logging.GetLogger();
                if(logger != null) logger.PrintWarning("FFReader::FlushStream() - trying to flush not opened reader");
                // false is returned both for a reader that is not open and for a false native
                // result.
                return false;
            }
            return Module1.IsUrlReaderAtEnd(NativeReader, idx);
        }

        public int GetStreamQueueSize(int idx)
        {
            if(_reader == null){
                var logger = Logging.GetLogger();
                if(logger != null) logger.PrintWarning("FFReader::GetStreamQueueSize() - trying to use not opened reader");
                // -1 is returned when the reader is not open.
                return -1;
            }
            return Module1.GetUrlReaderPosition(NativeReader, idx);
        }

        public void Close() {
            if(_reader == null){
                var logger = Logging.GetLogger();
                if(logger != null) logger.PrintWarning("FFReader::Close() - trying to close not opened reader");
                return;
            }
            // The native result is discarded.
            Module1.GetUrlReaderStatus(NativeReader);
        }

        public virtual void OnAudioFrame(AudioFrame f)
        {
            // An installed consumer wins: when it is set, AudioFrameReady is not raised.
            if(_audioConsumer != null) {
                _audioConsumer(f);
            } else {
                OnAudioFrameDelegate eEvent = AudioFrameReady;
                if(eEvent != null) {
                    eEvent(f);
                }
            }
        }

        public virtual void OnVideoFrame(VideoFrame f)
        {
            if(_videoConsumer != null) {
                _videoConsumer(f);
            } else {
                OnVideoFrameDelegate eEvent = VideoFrameReady;
                if(eEvent != null) {
                    eEvent(f);
                }
            }
        }

        protected override void MakeNativeSource()
        {
            // Fixed-size allocation; if it fails, _reader becomes null and the control methods
            // then only warn.
            FFMpegWrapper.URL_Reader* native = (FFMpegWrapper.URL_Reader*)Module1.AllocateMemory(2456u);
            _reader = (FFMpegWrapper.Pkt_Source*)(native != null ? Module1.OpenUrlReader(native, (FFMpegWrapper.IDataOwner*)_dataOwner) : null);
        }

        private void ReleaseUnmanagedData()
        {
            var logger = Logging.GetLogger();
            if (logger != null)
            {
                logger.PrintDebug("FFReader::ReleaseUnmanagedData()");
            }

            // The null check followed by the reset means a second call frees nothing, even though
            // both dispose paths call this.
            if (_dataOwner != null)
            {
                // Frees the handle stored in the DataOwner object before deleting the object that
                // holds it.
                Module1.FreeOwnerHandle(&_dataOwner->_owner);
                // The handle is freed before the owner is deleted, because the handle is stored
                // inside the owner.
                Module1.delete(_dataOwner);
                _dataOwner = null;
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
                    DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
