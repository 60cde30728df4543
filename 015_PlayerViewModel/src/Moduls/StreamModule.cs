/*
 * Shared base for the audio and video modules, holding the synced reader, the stream description,
 * the stream index and a status that raises PropertyChanged. A subclass Init must call BaseInit
 * before PlayHandler. PlayHandler starts a background thread that drives the reader for this
 * stream until the play token is cancelled. Cancel and Dispose here only reset state; subclasses
 * release their own resources.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using FFMpegInterop;
using NAudio.Wave;
using log4net;
using PlayerViewModel.Moduls.FFMpegFilterBuilder;

namespace PlayerViewModel.Moduls
{
    public abstract class StreamModule:ErrorModule, INotifyPropertyChanged, IDisposable
    {
        protected FFSyncedReader FfmpegReader { get; private set; }
        protected StreamDescription Stream { get; private set; }

        protected FfmpegFilterBuilder FilterBuilder = new FfmpegFilterBuilder();

        /// <summary>
        /// -1 until BaseInit assigns the stream's index.
        /// </summary>
        public int StreamIdx = -1;

        /// <summary>
        /// Polled by the reader thread; while it returns true the stream is not advanced. It
        /// defaults to never paused.
        /// </summary>
        public Func<bool> PauseChecker { get; set; }
        protected StreamModule()
        {
            PauseChecker = () => false;
            Logger = LogLib.Logger.GetLogger();
        }


        protected ILog Logger;


        private StreamStatus _status;
        public StreamStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        protected void BaseInit(FFSyncedReader reader, StreamDescription stream, int index)
        {
            FfmpegReader = reader;
            Stream = stream;
            StreamIdx = index;
            // Status is set last, so observers of the Initialized change see the reader, stream
            // and index already assigned.
            Status = StreamStatus.Initialized;
        }

        public event Action<double> PositionChanged;

        protected void RaisPositionChanged(double position)
        {
            Action<double> handler = PositionChanged;
            if (handler != null) handler(position);
        }

        public virtual void PlayHandler(CancellationToken token)
        {
            _cancelToken = token;
            ModuleThread = new Thread(() =>
            {
                ReaderStream(StreamIdx, _cancelToken);
            })
            {
                IsBackground = true
            };
            ModuleThread.Start();
        }

        public Thread ModuleThread { get; private set; }
        private CancellationToken _cancelToken;

        public void BeforInit()
        {
            Status = StreamStatus.NotInitialized;
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ReaderStream(int idx, CancellationToken token)
        {
            // Only the token ends the loop. A pause is polled every 10 ms, and the reader's
            // returned sleep time is taken as milliseconds. Exceptions are logged at Debug and
            // retried after 10 ms. The attribute lets this catch also receive corrupted-state
            // exceptions on .NET Framework.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    if (PauseChecker())
                    {
                        Thread.Sleep(10);
                        continue;
                    }

                    int sleepTime = FfmpegReader.ProceedStream(idx);
                    if (sleepTime > 0)
                    {
                        Thread.Sleep(sleepTime);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Debug(exception);
                    Thread.Sleep(10);
                }
            }
            LogLib.Logger.GetLogger().DebugFormat("ReaderStream {0} exited", idx);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Cancel()
        {
            Stream = null;
            Status = StreamStatus.Empty;
        }

        protected bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            // Only marks the module; subclasses dispose devices and graphs and check IsDisposed
            // before playing.
            IsDisposed = true;
        }
    }
}
