/*
 * Runs an FFSyncedReader on a background thread, repeatedly calling Proceed and sleeping between
 * calls. Init must come first: it stores the reader and logger and creates the thread. Play then
 * stores the cancellation source and starts that thread. The loop checks PauseChecker on each
 * pass, sleeps 10 ms while paused, and stops only when the token is cancelled. When the reader
 * reports the end, FinishProceed fires on the reader thread.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Windows.Threading;
using FFMpegInterop;
using log4net;

namespace PlayerViewModel.Moduls
{
    class ProceedModule
    {
        #region public members

        public void Init(FFSyncedReader ffSyncedReader, ILog logger)
        {
            FfmpegReader = ffSyncedReader;
            Logger = logger;
            // The lambda reads CancelSource.Token only once the thread runs, so CancelSource must
            // be set before the thread starts.
            ReaderThread = new Thread(() => Reader(CancelSource.Token)) { IsBackground = true };
        } 

        #endregion

        #region private members

        private FFSyncedReader FfmpegReader { get; set; }
        private ILog Logger { get; set; }

        #endregion

        #region public members

        public void Play(CancellationTokenSource cancelSource)
        {
            CancelSource = cancelSource;
            // A Thread can be started only once, so a second Play without a new Init throws
            // ThreadStateException.
            ReaderThread.Start();
        }

        #endregion

        #region private members

        private CancellationTokenSource CancelSource { get; set; }

        #endregion

        #region public members

        public Func<bool> PauseChecker { get; set; }
        public Thread ReaderThread { get; protected set; }
        public event Action FinishProceed;

        void RaiseFinishProcced()
        {
            // The flag is set before subscribers run; PlayAfterPauseHandler clears it.
            _finishProceed = true;
            var h = FinishProceed;
            if (h != null) h();
        }

        #endregion

        #region private members

        /// <summary>
        /// On .NET Framework this attribute lets the catch block below receive corrupted-state
        /// exceptions, such as access violations from native ffmpeg code, instead of the process
        /// ending.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void Reader(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // PauseChecker must be assigned before Play, because a null delegate throws on
                    // every pass; the catch logs it and the loop keeps running.
                    if (!PauseChecker())
                    {
                        if (FfmpegReader == null)
                            Logger.DebugFormat("ProceedModeule - null FfmpegReader");
                        var waitTiming = FfmpegReader.Proceed();
                        // A negative result means the reader is finished; if it stays negative
                        // while not paused, FinishProceed fires again about every 10 ms.
                        if (waitTiming < 0)
                        {
                            Logger.DebugFormat("Reader exited. Set pause");
                            RaiseFinishProcced();
                            Thread.Sleep(10);
                        }
                        // A positive result is the number of milliseconds to wait before the next
                        // Proceed; zero means call again at once.
                        if (waitTiming > 0)
                        {
                            Thread.Sleep(waitTiming);
                        }
                    }
                    else
                        Thread.Sleep(10);
                }
                catch (Exception ex)
                {
                    // Errors are logged and the loop continues after a short pause, so one failed
                    // Proceed does not end the thread.
                    Logger.Debug(ex);
                    Thread.Sleep(10);
                }
            };
            LogLib.Logger.GetLogger().DebugFormat("Reader exited");
        }

        private bool _finishProceed;
        public void PlayAfterPauseHandler()
        {
            _finishProceed = false;
        }

        #endregion
    }
}
