/*
 * Owns a native timeline manager pointer and exposes its PTS and DTS values. The internal
 * constructor takes an existing pointer, while the public constructor leaves it null, so IsValid
 * is false and every accessor logs an error and does nothing or returns -1. Disposal releases the
 * native object once and resets the pointer.
 */
using System;

using std;


namespace FFMpegInterop.Utils
{
    public unsafe class TimelineManager : IDisposable
    {
        /// <summary>
        /// Owned by this instance and freed in ReleaseUnmanagedData; it is null after the public
        /// constructor or after release.
        /// </summary>
        FFMpegWrapper.Utils.TimelineManager* _pTimelineManager;
        Boolean _isDisposed;

        internal TimelineManager(FFMpegWrapper.Utils.TimelineManager* pTimelineManager)
        {
            _pTimelineManager = pTimelineManager;
            _isDisposed = false;
        }

        public TimelineManager()
        {
            _pTimelineManager = null;
            _isDisposed = false;
        }

        public void SetPtsOffset(long offset)
        {
            // Without a native object, the call only logs an error.
            if (_pTimelineManager == null)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintError("trying to set pts offset for the uninitialized timeline manager");
                }
                return;
            }
            // The offset is passed through unchanged.
            Module1.SetTimelinePosition(_pTimelineManager, offset);
        }

        public void SetDtsOffset(long offset)
        {
            if (_pTimelineManager == null)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintError("trying to set dts offset for the uninitialized timeline manager");
                }
                return;
            }
            Module1.SetTimelineDuration(_pTimelineManager, offset);
        }

        public long GetCurrentPts()
        {
            if (_pTimelineManager == null)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintError("trying to get pts for the uninitialized timeline manager");
                }
                // -1 is returned when there is no native object.
                return -1;
            }
            return Module1.GetTimelineStart(_pTimelineManager);
        }

        public long GetCurrentDts()
        {
            if (_pTimelineManager == null)
            {
                var logger = Logging.GetLogger();
                if (logger != null)
                {
                    logger.PrintError("trying to get dts for the uninitialized timeline manager");
                }
                return -1;
            }
            return Module1.GetTimelineEnd(_pTimelineManager);
        }

        public Boolean IsValid()
        {
            // True only while a native object is held; it is also false after disposal, because
            // release nulls the pointer.
            return _pTimelineManager == null ? false : true;
        }

        /// <summary>
        /// Destroys the native lock before freeing the object, since the lock lives inside it. The
        /// pointer is reset, so a second release frees nothing.
        /// </summary>
        private void ReleaseUnmanagedData()
        {
            if (_pTimelineManager != null)
            {
                Module1.DestroyTimelineLock((std.tr1.NativeLock*)_pTimelineManager);
                Module1.delete(_pTimelineManager);
                _pTimelineManager = null;
            }
        }

        /// <summary>
        /// Empty; this class holds no managed resources to release.
        /// </summary>
        private void ReleaseManagedData()
        {

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // The flag makes a second explicit Dispose do nothing.
                if (_isDisposed == false)
                {
                    _isDisposed = true;
                    ReleaseManagedData();
                    ReleaseUnmanagedData();
                }
            }
            else
            {
                if (_isDisposed == false)
                {
                    // On the finalizer path, a warning is logged only if Dispose was never called
                    // explicitly, but the release runs in either case and is harmless once the
                    // pointer is null.
                    var logger = Logging.GetLogger();
                    if (logger != null)
                    {
                        logger.PrintWarning("Utils::TimelineManager was not disposed explicitly!");
                    }
                }
                ReleaseUnmanagedData();
            }
        }
    }
}
