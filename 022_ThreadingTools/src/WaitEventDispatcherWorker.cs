using System;
using System.Threading;

namespace ThreadingTools
{
    /// <summary>
    /// Runs one command at a time on a dedicated thread woken by an auto-reset event; it holds no
    /// queue of its own.
    /// </summary>
    public class WaitEventDispatcherWorker : IDispatcherWorker
    {
        private static readonly log4net.ILog Logger = LogLib.Logger.GetLogger(typeof(WaitEventDispatcherWorker));

        private ICommand _task;
        private readonly EventWaitHandle _ev;
        private readonly Thread _thread;
        private readonly ManualResetEvent _wait;
        private volatile bool disposed;
        private volatile bool _isBusy;

        public event Action<IDispatcherWorker> EvStart;
        public event Action<IDispatcherWorker> EvStop;
        public event Action<IDispatcherWorker, Exception, ICommand> EvError;

        public string Name
        {
            get { return _thread.Name; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
        }

        public DateTime WatchdogTime { get; private set; }

        public WaitEventDispatcherWorker(string name, int stackSize)
        {
            _wait = new ManualResetEvent(false);
            _ev = new EventWaitHandle(false, EventResetMode.AutoReset);
            _thread = new Thread(ThreadProc, stackSize) { Name = name };
        }

        public WaitEventDispatcherWorker(string name)
        {
            _wait = new ManualResetEvent(false);
            _ev = new EventWaitHandle(false, EventResetMode.AutoReset);
            _thread = new Thread(ThreadProc) { Name = name };
        }

        /// <summary>
        /// Only one command slot exists, so callers must hand over a command only while the worker
        /// is idle or it overwrites the one not yet taken.
        /// </summary>
        public void Proceed(ICommand command)
        {
            _isBusy = true;
            _task = command;
            // Auto-reset, so one Set wakes the thread for one command; several Sets before it
            // wakes still give one run.
            _ev.Set();
        }

        private void ThreadProc(object obj)
        {
            Logger.DebugFormat("Workthread {0} ThreadProc begin", _thread.Name);
            try
            {
                // Signals Start that the thread is running before it first waits for work.
                _wait.Set();
                while (true)
                {
                    _ev.WaitOne();
                    // The watchdog time is updated on wake-up and after each command, not while
                    // waiting or running.
                    UpdateWatchdog();
                    // Checked after every wake-up, so Stop's Set ends the loop instead of running
                    // a command.
                    if (disposed)
                    {
                        Logger.DebugFormat("Workthread {0} Exiting", _thread.Name);
                        break;
                    }
                    Logger.DebugFormat("Workthread {0} command proceeding {1}", _thread.Name, _task);
                    try
                    {
                        RaiseStart();
                        _task.Proceed();
                        Logger.DebugFormat("Workthread {0} command proceeding done", _thread.Name);
                        UpdateWatchdog();
                        // Cleared before EvStop so a handler that hands this worker another
                        // command sees it idle.
                        _isBusy = false;
                        RaiseStop();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(string.Format("Workthread {0} command proceeding error {1}", _thread.Name, _task), ex);
                        UpdateWatchdog();
                        // Cleared before EvError for the same reason: the error handler may give
                        // this worker the next command.
                        _isBusy = false;
                        RaiseError(ex, _task);
                    }
                }
            }
            finally
            {
                Logger.DebugFormat("Workthread {0} ThreadProc done", _thread.Name);
            }
        }

        private void UpdateWatchdog()
        {
            WatchdogTime = DateTime.Now;
        }

        /// <summary>
        /// Blocks until the thread has started; the thread can be started only once, so this worker
        /// cannot restart.
        /// </summary>
        public void Start()
        {
            Logger.DebugFormat("Starting Workthread {0}", _thread.Name);
            disposed = false;
            _thread.Start();
            _wait.WaitOne();
            Logger.DebugFormat("Workthread started {0}", _thread.Name);
        }

        /// <summary>
        /// Sets the flag before waking the thread so the loop sees it and exits; the handles are
        /// closed only after Join.
        /// </summary>
        public void Stop()
        {
            Logger.DebugFormat("Stopping Workthread {0}", _thread.Name);
            disposed = true;
            _ev.Set();
            _thread.Join();
            _ev.Close();
            _wait.Close();
            Logger.DebugFormat("Workthread stopped {0}", _thread.Name);
        }

        public void Dispose()
        {
            Stop();
        }

        private void RaiseStart()
        {
            var ev = EvStart;
            if (ev != null)
                ev(this);
        }

        private void RaiseStop()
        {
            var ev = EvStop;
            if (ev != null)
                ev(this);
        }

        private void RaiseError(Exception ex, ICommand command)
        {
            var ev = EvError;
            if (ev != null)
                ev(this, ex, command);
        }
    }
}
