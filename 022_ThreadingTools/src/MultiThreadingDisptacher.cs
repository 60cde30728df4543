/*
 * Runs commands on a fixed pool of ThreadsCount worker threads and keeps idle workers in a FIFO
 * free list. Dispatch reaches DispatchInternal, which takes a free worker if there is one;
 * otherwise the base class queues the command. When a worker finishes, worker_OnStop runs on that
 * worker's thread and either feeds it the next queued command or returns it to the free list. The
 * dispatcher State follows how many workers are free.
 */
using System.Collections.Generic;
using log4net;
using System;

namespace ThreadingTools
{
    public class MultiThreadingDisptacher : CommonDispatcher
    {
        private static readonly ILog Logger = LogLib.Logger.GetLogger("AbstractServer");

        public readonly int ThreadsCount;
        public readonly int StackSize;

        public MultiThreadingDisptacher(string name, int threadsCount)
            : base(name, -1, DispatcherRepeatMode.NoRepeat)
        {
            ThreadsCount = threadsCount;
            // A value of 0 makes StartInternal use the worker constructor without a stack size.
            StackSize = 0;
        }

        public MultiThreadingDisptacher(string name, int threadsCount, int maxQueueSize)
            : base(name, maxQueueSize, DispatcherRepeatMode.NoRepeat)
        {
            ThreadsCount = threadsCount;
            StackSize = 0;
        }
        public MultiThreadingDisptacher(string name, int threadsCount, int maxQueueSize, DispatcherRepeatMode repeatMode)
            : base(name, maxQueueSize, repeatMode)
        {
            ThreadsCount = threadsCount;
            StackSize = 0;
        }

        public MultiThreadingDisptacher(string name, int threadsCount, int maxQueueSize, int stackSize)
            : base(name, maxQueueSize, DispatcherRepeatMode.NoRepeat)
        {
            ThreadsCount = threadsCount;
            StackSize = stackSize;
        }

        private IDispatcherWorker[] _workers;
        private readonly Queue<IDispatcherWorker> _freeWorkers = new Queue<IDispatcherWorker>();
        
        #region [.Dispatcher management.]
        protected override void StartInternal()
        {
            _workers = new IDispatcherWorker[ThreadsCount];

            for (int i = 0; i < _workers.Length; i++)
            {
                var worker = StackSize > 0
                    ? new WaitEventDispatcherWorker(string.Format("{0} WorkThread #{1}", Name, i), StackSize)
                    : new WaitEventDispatcherWorker(string.Format("{0} WorkThread #{1}", Name, i));
                worker.EvStop += worker_OnStop;
                worker.EvError += worker_OnError;
                // Each worker is started before it joins the free list, so any worker taken from
                // the list already has its thread running.
                worker.Start();
                _freeWorkers.Enqueue(worker);
                
                Watchdog.Instance.Add(worker);
                
                _workers[i] = worker;

            }

        }

        protected override void StopInternal()
        {
            lock (_freeWorkers)
            {
                // Emptied first, so DispatchInternal finds no worker while the workers are being
                // disposed.
                _freeWorkers.Clear();
            }
            if (_workers != null)
            {
                foreach (var worker in _workers)
                {
                    Watchdog.Instance.Remove(worker);

                    worker.EvStop -= worker_OnStop;
                    worker.EvError -= worker_OnError;
                    worker.Dispose();
                }
            }
            _workers = null;
        }
        #endregion

        #region [.threads management.]
        protected override bool DispatchInternal(ICommand command)
        {
            IDispatcherWorker worker = null;
            lock (_freeWorkers)
            {
                if (_freeWorkers.Count > 0)
                {
                    worker = _freeWorkers.Dequeue();

                    // Example: ThreadsCount 3 with two free workers: taking one leaves one, so
                    // PartialIdle; taking the last one gives Busy.
                    State = _freeWorkers.Count == 0 ? DispatcherState.Busy : DispatcherState.PartialIdle;
                }
            }
            if (worker != null)
            {
                // Called after the free-list lock is released.
                worker.Proceed(command);
                return true;
            }
            return false;
        }

        private void worker_OnError(IDispatcherWorker worker, Exception ex, ICommand command)
        {
            // NoRepeat treats the failure as a finished command. RepeatImmediately gives the same
            // command back to the same worker, skipping the queue, so that worker stays out of the
            // free list. RepeatLater redispatches the command before this worker is freed, so it
            // goes to another free worker or to the back of the queue.
            switch (RepeatMode)
            {
                case DispatcherRepeatMode.NoRepeat:
                    worker_OnStop(worker);
                    break;
                case DispatcherRepeatMode.RepeatImmediately:
                    worker.Proceed(command);
                    break;
                case DispatcherRepeatMode.RepeatLater:
                    Dispatch(command);
                    worker_OnStop(worker);
                    break;
            }
        }

        /// <summary>
        /// Dequeue and requeue happen under the queue lock that Dispatch holds, then the free list
        /// lock, so a Dispatch cannot find the queue empty and all workers busy at the same moment.
        /// </summary>
        private void worker_OnStop(IDispatcherWorker worker)
        {
            ICommand command;
            lock (_queue)
            lock (_freeWorkers)
            {
                command = TryDequeueCommand();
                if (command == null)
                {
                    // Reached only when the queue is empty; a worker that found a queued command
                    // skips the free list and stays busy.
                    _freeWorkers.Enqueue(worker);

                    // Idle only when all ThreadsCount workers are back in the list.
                    State = _freeWorkers.Count == ThreadsCount ? DispatcherState.Idle : DispatcherState.PartialIdle;
                    return;
                }
            }
            worker.Proceed(command);
        }
        #endregion

        public override void Dispose()
        {
            base.Dispose();
        }

    }
}
