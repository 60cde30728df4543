/*
 * Runs every command on one worker thread, in arrival order. Dispatch hands a command straight to
 * the worker only when the worker is idle and nothing is queued; otherwise the base class queues
 * it. Each time the worker finishes, worker_OnStop feeds it the next queued command. No free list
 * is kept: the worker's own IsBusy flag decides whether a hand-over is possible.
 */
using System;

namespace ThreadingTools
{
    public class SingleThreadingDispatcher : CommonDispatcher
    {
        public readonly int StackSize;
        private IDispatcherWorker _worker;

        public SingleThreadingDispatcher(string name)
            : base(name, -1, DispatcherRepeatMode.NoRepeat)
        {
            StackSize = 0;
        }

        public SingleThreadingDispatcher(string name, int maxQueueSize)
            : base(name, maxQueueSize, DispatcherRepeatMode.NoRepeat)
        {
            StackSize = 0;
        }
        public SingleThreadingDispatcher(string name, int maxQueueSize, DispatcherRepeatMode repeatMode)
            : base(name, maxQueueSize, repeatMode)
        {
            StackSize = 0;
        }

        public SingleThreadingDispatcher(string name, int maxQueueSize, int stackSize)
            : base(name, maxQueueSize, DispatcherRepeatMode.NoRepeat)
        {
            StackSize = stackSize;
        }


        #region [.Dispatcher management.]
        protected override void StartInternal()
        {
            // Returns early if a worker exists, so a second Start keeps the running thread.
            if (_worker != null)
                return;
            var worker = StackSize > 0 ?
                new WaitEventDispatcherWorker(string.Format("{0} WorkThread", Name), StackSize) :
                new WaitEventDispatcherWorker(string.Format("{0} WorkThread", Name));
            _worker = worker;
            // The worker is registered with the watchdog and given its handlers before its thread
            // starts.
            Watchdog.Instance.Add(worker);
            worker.EvStop += worker_OnStop;
            worker.EvError += worker_OnError;

            worker.Start();
        }

        protected override void StopInternal()
        {
            if (_worker == null)
                return;
            var worker = _worker;
            Watchdog.Instance.Remove(worker);
            worker.EvStop -= worker_OnStop;
            worker.EvError -= worker_OnError;
            worker.Dispose();
            _worker = null;
        }
        #endregion

        /// <summary>
        /// Hands the command over only while the worker reports idle and nothing waits before it;
        /// otherwise the base class queues it.
        /// </summary>
        protected override bool DispatchInternal(ICommand command)
        {
            lock (_worker)
            {
                // The queue check keeps order: while commands are waiting, a new one must go
                // behind them rather than jump to the idle worker.
                if (!_worker.IsBusy && _queue.Count == 0)
                {
                    _worker.Proceed(command);
                    return true;
                }
                return false;
            }
        }

        private void worker_OnError(IDispatcherWorker worker, Exception ex, ICommand command)
        {
            // NoRepeat moves on to the next queued command. RepeatImmediately resubmits the failed
            // command to the worker ahead of anything queued. RepeatLater sends the command back
            // through Dispatch, which hands it over or queues it like a new command, and then
            // resumes the queue.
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

        private void worker_OnStop(IDispatcherWorker worker)
        {
            // Under the queue lock that Dispatch holds, so no command can be handed over between
            // this dequeue and its hand-over.
            lock (_queue)
            {
                var command = TryDequeueCommand();

                // With an empty queue nothing is sent, so the worker stays idle until the next
                // Dispatch.
                if (command != null)
                {
                    worker.Proceed(command);
                }
            }
        }
    }
}
