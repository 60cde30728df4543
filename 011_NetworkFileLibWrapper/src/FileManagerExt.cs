/*
 * Wraps a native file manager and its progress-callback proxy in an IDisposable class. Both
 * constructors pass their connection details to Init, and the shorter one passes a null progress
 * delegate. Disposal and finalization both end in Release.
 */
using System;

namespace NetworkFileLibWrapper
{
    public partial class FileManager : IDisposable
    {
        private unsafe nfl.BaseFileManager* m_nativeManager;
        private unsafe ProgressCallbackProxy* progressCallack;
        /// <summary>
        /// ProgressCallback reads this on every call, so it can be replaced or cleared after
        /// construction.
        /// </summary>
        public Func<double, double, int> OnProgress;

        public FileManager(string _host, string _user, string _hashedPassword,
                           string _callId, string _startTime, Func<double, double, int> _onProgress)
        {
            Init(_host, _user, _hashedPassword, _callId, _startTime, _onProgress);
        }

        public FileManager(string _host, string _user, string _hashedPassword,
                           string _callId, string _startTime)
        {
            Init(_host, _user, _hashedPassword, _callId, _startTime, null);
        }

        private void Destroy()
        {
            this.Release();
            GC.SuppressFinalize((object) this);
        }

        /// <summary>
        /// Returns 0 when OnProgress is unset; otherwise returns the handler's result unchanged,
        /// e.g. a handler returning 1 yields 1.
        /// </summary>
        public int ProgressCallback(double download, double total)
        {
            return OnProgress != null ? OnProgress(download, total) : 0;
        }

        ///
        /// 釋構函式.
        /// 
        ~FileManager()
        {
            // Runs on the finalizer thread with disposing false, so only Release is called.
            this.Dispose(false);
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Both branches call Release. The explicit path also suppresses finalization, so the
            // finalizer does not reach Release a second time.
            if (disposing)
            {
                this.Release();
                GC.SuppressFinalize((object) this);
            }
            else
            {
                this.Release();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object) this);
        }
    }
}
