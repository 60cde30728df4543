/*
 * Declares a disposable dispatcher that is started, stopped and given commands.
 */
using System;

namespace ThreadingTools
{
    public interface IDispatcher : IDisposable
    {
        void Start();

        void Stop();

        bool Dispatch(ICommand command);

        int GetQueueSize();
    }
}
