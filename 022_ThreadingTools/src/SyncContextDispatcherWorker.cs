/*
 * Runs commands on a dedicated thread that hosts a Windows Forms message loop, posting each
 * command through that thread's synchronization context. Start creates the thread and blocks until
 * the context and a watchdog timer exist. Proceed posts commands, which run one at a time and
 * raise EvStart, then EvStop or EvError, on the worker thread. A pending counter keeps IsBusy true
 * while any posted command is unfinished, and Stop ends the message loop from the worker thread
 * itself before joining it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Timer = System.Windows.Forms.Timer;

namespace ThreadingTools
{
    public class SyncContextDispatcherWorker : IDispatcherWorker, ISupportWatchDog
    {
        private static readonly ILog Logger = LogLib.Logger.GetLogger("AbstractServer");
        private volatile bool _isBusy;
        /// <summary>
        /// Count of commands posted but not yet finished, changed with Interlocked on both the
        /// calling thread and the worker thread.
        /// </summary>
        private int _pending;
        private SynchronizationContext _context;
        private readonly Thread _thread;
        private EventWaitHandle _started;
        private Timer _timer;


        public event Action<IDispatcherWorker> EvStart;
        public event Action<IDispatcherWorker> EvStop;
        public event Action<IDispatcherWorker, Exception, ICommand> EvError;

        public SyncContextDispatcherWorker(string name)
        {
            _thread = new Thread(ThreadProc) { Name = name };
        }

        public SyncContextDispatcherWorker(string name, int stackSize)
        {
            _thread = new Thread(ThreadProc, stackSize) { Name = name };
        }

        public bool IsStarted
        {
            // True from Start until Stop disposes the handle and clears it.
            get { return _started != null; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
        }

        public void Stop()
        {
            if (!IsStarted)
                return;

            Logger.DebugFormat("Stopping Workthread {0}", _thread.Name);
            _timer.Stop();
            _timer.Dispose();
            // Send blocks until Exit has run on the worker thread, where ExitThread ends its
            // message loop; Join then waits for ThreadProc to return.
            _context.Send(Exit, null);
            _thread.Join();
            _started.Dispose();
            _started = null;
            Logger.DebugFormat("Workthread stopped {0}", _thread.Name);
        }

        public void Start()
        {
            if (IsStarted)
                return;
            Logger.DebugFormat("Starting Workthread {0}", _thread.Name);

            _started = new EventWaitHandle(false, EventResetMode.ManualReset);
            _thread.Start();
            // Blocks until ThreadProc has set _context, so a Proceed called right after Start can
            // post.
            _started.WaitOne();
            Logger.DebugFormat("Workthread started {0}", _thread.Name);
        }

        private void ThreadProc(object obj)
        {
            Logger.DebugFormat("Workthread {0} ThreadProc begin", _thread.Name);
            // Create a new synchronization context and install it
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Remember our synchronization context for later use
            _context = SynchronizationContext.Current;
            // A Windows Forms timer ticks on this thread's message loop, so the watchdog time
            // advances every second even when no command arrives.
            _timer = new Timer { Interval = 1000 };
            _timer.Tick += (s, e) =>
                               {
                                   UpdateWatchdog();
                               };
            _timer.Start();
            _started.Set();
            Logger.DebugFormat("Workthread {0} Run", _thread.Name);
            // reRun is reset on each pass, so only a normal exit ends the loop.
            var reRun = false;
            do
            {
                reRun = false;
                try
                {
                    // Application.Run pumps messages for this thread until ExitThread is called;
                    // an exception escaping the loop is logged and the loop is started again.
                    Application.Run();
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception caught in Application.Run()", ex);
                    reRun = true;
                }
            } while (reRun);
            Logger.DebugFormat("Workthread {0} ThreadProc done", _thread.Name);

        }

        public void Proceed(ICommand command)
        {
            Logger.DebugFormat("Workthread {0} command sheduling {1}", _thread.Name, command);
            // Incremented before posting, so IsBusy can't read false between the post and the
            // command's completion.
            Interlocked.Increment(ref _pending);
            _isBusy = true;
            _context.Post(ProceedCommandInThread, command);

        }

        private void ProceedCommandInThread(object obj)
        {
            var command = obj as ICommand;
            try
            {
                Logger.DebugFormat("Workthread {0} command proceeding {1}", _thread.Name, obj);
                RaiseStart();
                command.Proceed();
                Logger.DebugFormat("Workthread {0} command proceeding done", _thread.Name);
                UpdateWatchdog();
                RaiseStop();

            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Workthread {0} command proceeding error {1}", _thread.Name, obj), ex);
                UpdateWatchdog();
                // The exception is passed on through EvError rather than rethrown, so the message
                // loop keeps running.
                RaiseError(ex, command);
            }
            finally
            {
                // Only the decrement that reaches zero clears the flag. Example: two posted
                // commands give 2, the first completion leaves 1, and IsBusy stays true.
                if (Interlocked.Decrement(ref _pending) == 0)
                    _isBusy = false;
            }

        }

        private void UpdateWatchdog()
        {
            WatchdogTime = DateTime.Now;
        }

        private static void Exit(object obj)
        {
            Application.ExitThread();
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

        public void Dispose()
        {
            Stop();
        }

        public string Name
        {
            get { return _thread.Name; }
        }

        public DateTime WatchdogTime
        {
            get;
            private set;
        }
    }


}
