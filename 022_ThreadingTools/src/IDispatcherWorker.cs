using System;

namespace ThreadingTools
{
    /// <summary>
    /// A single worker thread that a dispatcher hands commands to and learns of their end through
    /// the events.
    /// </summary>
    public interface IDispatcherWorker : IDisposable, ISupportWatchDog
    {
        /// <summary>
        /// Cleared after any command completes, even if others are still queued.
        /// </summary>
        bool IsBusy { get; }

        bool IsStarted { get; }

        event Action<IDispatcherWorker> EvStart;

        event Action<IDispatcherWorker> EvStop;

        event Action<IDispatcherWorker, Exception, ICommand> EvError;

        void Stop();

        void Start();

        /// <summary>
        /// Enqueues and returns; the command runs later on the worker thread. After it, EvStop
        /// fires on success or EvError on an exception.
        /// </summary>
        void Proceed(ICommand command);
    }
}
