/*
 * Base class for dispatchers that hand commands to worker threads and keep, in a FIFO queue, the
 * commands no worker can take at once. Dispatch first offers a command to the subclass through
 * DispatchInternal and queues it only when that returns false. Subclasses pull the next queued
 * command with TryDequeueCommand when a worker finishes. Start and Stop pass thread setup and
 * teardown to StartInternal and StopInternal, and Stop then drops whatever is still queued. The
 * queue object is also the lock that subclasses take, so hand-over, queueing and dequeueing never
 * interleave.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace ThreadingTools
{
    public abstract class CommonDispatcher : IDispatcher, IDisposable
    {
        private static readonly ILog Logger = LogLib.Logger.GetLogger("AbstractServer");
        
        public enum DispatcherState
        {
            Idle,
            PartialIdle,
            Busy
        }

        public enum DispatcherRepeatMode
        {
            NoRepeat,
            RepeatImmediately,
            RepeatLater
        }

        public readonly string Name;
        /// <summary>
        /// -1 means unbounded; any other value caps the queue, and Dispatch checks that cap.
        /// </summary>
        public readonly int MaxQueueSize;
        private volatile bool _disposed;
        /// <summary>
        /// True for the length of Stop; while it is set, Dispatch refuses new commands and
        /// TryDequeueCommand returns null, so finishing workers take nothing more.
        /// </summary>
        private volatile bool _stopping;
        public event Action<DispatcherState> EvStateChanged;

        private void RaiseStateChanged(DispatcherState newState)
        {
            var ev = EvStateChanged;
            if (ev != null)
                ev(newState);
        }

        public DispatcherRepeatMode RepeatMode { get; private set; }

        #region [.State.]
        private volatile DispatcherState _state;

        public DispatcherState State
        {
            get { return _state; }
            protected set
            {
                // EvStateChanged is raised only on an actual change, so setting the same state
                // twice notifies once.
                if (_state == value)
                    return;
                _state = value;
                RaiseStateChanged(_state);
            }
        }
        #endregion

        #region [.queue.]
        protected readonly Queue<ICommand> _queue;
        /// <summary>
        /// Tracks the queue's count and is changed only under the queue lock; Dispatch compares it
        /// with MaxQueueSize.
        /// </summary>
        private volatile int _queueSize;
        #endregion

        public bool IsDisposed
        {
            get { return _disposed; }
        }

        protected abstract void StartInternal();
        protected abstract void StopInternal();

        public override string ToString()
        {
            return string.Format("{{ Name: {0}, MaxQueueSize: {1} }}", Name, MaxQueueSize);
        }

        #region [ctor.]
        public virtual int GetQueueSize()
        {
            return _queue.Count;
        }

        protected CommonDispatcher(string name, int maxQueueSize, DispatcherRepeatMode repeatMode)
        {
            Name = name;
            _queue = new Queue<ICommand>();
            _state = DispatcherState.Idle;
            RepeatMode = repeatMode;
            MaxQueueSize = maxQueueSize;
            _disposed = false;

        }
        #endregion

        public void Start()
        {
            if (IsDisposed)
            {
                Logger.DebugFormat("Dispatcher {0} is disposed. Start aborted", Name);
                return;
            }
            
            Logger.DebugFormat("Starting dispatcher {0}", Name);            
            StartInternal();
            
            Logger.DebugFormat("Dispatcher started {0}", Name);
        }

        public void Stop()
        {
            if (IsDisposed)
            {
                Logger.DebugFormat("Dispatcher {0} is disposed. Stop aborted", Name);
                return;
            }
 
            _stopping = true;
            Logger.DebugFormat("Stopping dispatcher {0}", Name);
            // The queue is drained after StopInternal, so no worker is still taking commands; each
            // queued command gets Drop, not Proceed.
            StopInternal();
                 
            Logger.DebugFormat("Dropping queued commands {0}", Name);
            lock(_queue)
            {
                while (_queue.Count > 0)
                {
                    var cmd = _queue.Dequeue();
                    cmd.Drop();
                    _queueSize--;
                }
            }
            Logger.DebugFormat("Dispatcher stopped {0}", Name);
            _stopping = false;
        }

        public bool Dispatch(ICommand command)
        {
            if (IsDisposed)
            {
                Logger.DebugFormat("Dispatcher {0} is disposed. Dispatch aborted", Name);
                // Dispatch returns false only here and in the stopping case; a command dropped
                // because the queue is full still yields true.
                return false;
            }
            
            if (_stopping)
            {
                Logger.DebugFormat("Dispatcher {0} is stopping. Dispatch aborted", Name);
                return false;
            }
            
            Logger.DebugFormat("{0} dispatching command {1}", Name, command);

            // Handing over and queueing happen under the queue lock, so a worker that finishes in
            // between can't miss the queued command and let a later one overtake it.
            lock (_queue)
            {
                if (DispatchInternal(command))
                {
                    Logger.DebugFormat("{0} dispatched command {1}", Name, command);
                    return true;
                }

                // Example: MaxQueueSize 2, two commands already queued and no worker free: the
                // third command is dropped at once and Dispatch still returns true.
                if (MaxQueueSize != -1 && _queueSize >= MaxQueueSize)
                {
                    command.Drop();
                    Logger.WarnFormat("{0} command Dropped {1} QueueSize {2}", Name, command, _queueSize);
                    return true;
                }
                _queue.Enqueue(command);
                _queueSize++;
                Logger.DebugFormat("{0} command enqueued {1} queue size {2}", Name, command, _queueSize);
            }
            return true;
        }

        protected abstract bool DispatchInternal(ICommand command);

        protected ICommand TryDequeueCommand()
        {
            // Returns null without touching the queue when disposed or stopping, so callers treat
            // it like an empty queue.
            if (IsDisposed || _stopping)
                return null;
            ICommand newTask= null; 
            lock (_queue)
            {
                if (_queue.Count > 0)
                {
                    newTask = _queue.Dequeue();
                    _queueSize--;
                    Logger.DebugFormat("{0} command dequeued {1} queue size {2}", Name, newTask, _queueSize);
                }
            }
            return newTask;
        }

        public virtual void Dispose()
        {
            // Stop runs before the flag is set because Stop does nothing once disposed; afterwards
            // Start, Stop and Dispatch all return early.
            Stop();
            _disposed = true;
        }

    }
}
