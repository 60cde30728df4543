/*
 * Wraps callbacks so that any created before the latest Expire call do nothing. Example: Do at
 * counter 0, then Expire makes it 1, and the wrapper returns without running.
 */
using System;

namespace PlayerViewModel.Utils
{
    class AsyncCallbackBarrier
    {
        int _counter;
        public Action Do(Action action)
        {
            var id = _counter;
            return () =>
            {
                if (id != _counter) return;
                action();
            };
        }
        public void Expire()
        {
            _counter ++;
        }
    }
}
