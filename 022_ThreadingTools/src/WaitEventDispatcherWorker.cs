/*
 * Runs commands on a dedicated thread fed by a locked FIFO queue and an auto-reset event. Proceed
 * enqueues a command and signals. ThreadProc wakes, drains every queued command in order, and for
 * each one raises EvStart, then EvStop or EvError, on the worker thread. Stop clears the queue and
 * enqueues a private exit command that ends the loop, then joins the thread. Because the events
 * fire on the worker thread, a handler that calls Proceed adds to the queue being drained, and
 * that command runs in the same pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LogLib;

namespace ThreadingTools
{
    public class WaitEventDispatcherWorker : IDispatcherWorker
    {
        private readonly Thread _thread;
        private EventWaitHandle _started;
        private EventWaitHandle _commandPosted;
        /// <summary>
        /// Set true by Proceed and false after each command finishes, before EvStop or EvError is
        /// raised.
        /// </summary>
        private volatile bool _isBusy;

        private readonly Queue<ICommand> _commandQueue;

        public event Action<IDispatcherWorker> EvStart;
        public event Action<IDispatcherWorker> EvStop;
        public event Action<IDispatcherWorker, Exception, ICommand> EvError;

        public WaitEventDispatcherWorker(string name)
        {
            _thread = new Thread(ThreadProc) { Name = name };
            _commandQueue = new Queue<ICommand>();
        }

        public WaitEventDispatcherWorker(string name, int stackSize)
        {
            _thread = new Thread(ThreadProc, stackSize) { Name = name };
            _commandQueue = new Queue<ICommand>();
        }

        public bool IsStarted
        {
            get { return _started != null; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
        }

        public void Stop()
        {
            if (!IsStarted)
            {
                return;
            }
            Logger.DebugFormat("Stopping Workthread {0}", _thread.Name);
            lock (_commandQueue)
            {
                // Pending commands are discarded without being dropped or run, so the exit command
                // queued next is what the thread reaches.
                _commandQueue.Clear();
            }
            Proceed(new ExitCommmand());
            _thread.Join();
            _started.Dispose();
            _started = null;
            _commandPosted.Dispose();
            _commandPosted = null;
            Logger.DebugFormat("Workthread stopped {0}", _thread.Name);
        }

        public void Start()
        {
            if (IsStarted)
            {
                return;
            }
            Logger.DebugFormat("Starting Workthread {0}", _thread.Name);
            _started = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Auto-reset: several Proceed calls made before the thread wakes collapse into one
            // signal, which is enough because each wake-up drains the whole queue.
            _commandPosted = new EventWaitHandle(false, EventResetMode.AutoReset);
            _thread.Start();
            _started.WaitOne();
            Logger.DebugFormat("Workthread started {0}", _thread.Name);
        }

        private void ThreadProc(object obj)
        {
            Logger.DebugFormat("Workthread {0} ThreadProc begin", _thread.Name);
            // Signalled before the loop starts, so Start returns once the thread is running; both
            // events already exist because Start creates them before starting the thread.
            _started.Set();
            Logger.DebugFormat("Workthread {0} Run", _thread.Name);

            var stopping = false;
            while (!stopping)
            {
                UpdateWatchdog();
                // The one-second timeout lets the loop refresh the watchdog time while idle.
                if (_commandPosted.WaitOne(1000) == false)
                {
                    continue;
                }
                while (true)
                {
                    ICommand command;
                    lock (_commandQueue)
                    {
                        if (_commandQueue.Count == 0)
                        {
                            break;
                        }
                        command = _commandQueue.Dequeue();
                    }
                    // A null entry is skipped and the drain continues with the next command.
                    if (command == null)
                    {
                        continue;
                    }
                    // The exit command is recognised by its type; commands behind it in the queue
                    // are left unrun when the thread exits.
                    if (command is ExitCommmand)
                    {
                        Logger.DebugFormat("Workthread {0} stop requested", _thread.Name);
                        stopping = true;
                        break;
                    }
                    ProceedCommandInThread(command);
                }
            }
            Logger.DebugFormat("Workthread {0} ThreadProc done", _thread.Name);
        }

        public void Proceed(ICommand command)
        {
            Logger.DebugFormat("Workthread {0} command sheduling {1}", _thread.Name, command);
            _isBusy = true;
            lock (_commandQueue)
            {
                _commandQueue.Enqueue(command);
            }
            _commandPosted.Set();
        }

        private void ProceedCommandInThread(ICommand command)
        {
            try
            {
                Logger.DebugFormat("Workthread {0} command proceeding {1}", _thread.Name, command);
                RaiseStart();
                command.Proceed();
                Logger.DebugFormat("Workthread {0} command proceeding done", _thread.Name);
                UpdateWatchdog();
                // Cleared before EvStop, so a dispatcher handler reading IsBusy sees the worker as
                // free; a handler that calls Proceed sets it back to true.
                _isBusy = false;
                RaiseStop();
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Workthread {0} command proceeding error {1}", _thread.Name, command), e);
                UpdateWatchdog();
                _isBusy = false;
                // Exceptions are reported, not rethrown, so the thread keeps draining the queue.
                RaiseError(e, command);
            }
        }

        private class ExitCommmand : SequencedCommand
        {
            public override string GetName()
            {
                return "WaitEventDispatcherWorker.ExitCommand";
            }

            /// <summary>
            /// Never run: ThreadProc stops at this command instead of calling
            /// ProceedCommandInThread.
            /// </summary>
            public override void Proceed()
            {
            }
        }

        private void UpdateWatchdog()
        {
            WatchdogTime = DateTime.Now;
        }

        private void RaiseStart()
        {
            var handler = EvStart;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void RaiseStop()
        {
            var handler = EvStop;
            if (handler != null)
            {
                handler(this);
            }
        }

        private void RaiseError(Exception ex, ICommand command)
        {
            var handler = EvError;
            if (handler != null)
            {
                handler(this, ex, command);
            }
        }

        public void Dispose()
        {
            Stop();
        }

        public string Name
        {
            get { return _thread.Name; }
        }

        public DateTime WatchdogTime { get; private set; }
        
        private static readonly log4net.ILog Logger = LogLib.Logger.GetLogger("AbstractServer");
    }
}
