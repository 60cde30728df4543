using System;

namespace ThreadingTools
{
    /// <summary>
    /// A single worker thread that a dispatcher hands commands to and learns of their end through
    /// the events.
    /// </summary>
    public interface IDispatcherWorker: IDisposable, ISupportWatchDog
    {
        bool IsBusy { get; }

        void Start();

        /// <summary>
        /// Runs the command on the worker thread; after it, EvStop fires on success or EvError on
        /// an exception.
        /// </summary>
        void Proceed(ICommand command);

        event Action<IDispatcherWorker> EvStart;
        event Action<IDispatcherWorker> EvStop;
        event Action<IDispatcherWorker, Exception, ICommand> EvError;
    }
}
