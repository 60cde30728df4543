/*
 * Extension helpers that wrap delegates into commands for any IDispatcher. They add a variant that
 * reports errors, and a ForEach that dispatches one command per item and blocks until every item
 * has run or been dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ThreadingTools
{
    public static class DispatcherUtils
    {
        public static bool Dispatch(this IDispatcher dispatcher, Action proceed, Action drop)
        {
            return dispatcher.Dispatch(new DelegateCommand(proceed, drop));
        }

        public static bool Dispatch(this IDispatcher dispatcher, Action proceed)
        {
            return dispatcher.Dispatch(new DelegateCommand(proceed, null));
        }

        public static bool Dispatch<T>(this IDispatcher dispatcher, Action<T> proceed, T param)
        {
            return dispatcher.Dispatch(new DelegateCommand<T>(proceed, null, param));
        }
        public static bool Dispatch<T1, T2>(this IDispatcher dispatcher, Action<T1, T2> proceed, T1 param1, T2 param2)
        {
            return dispatcher.Dispatch(new DelegateCommand<T1, T2>(proceed, null, param1, param2));
        }

        public static bool Dispatch(this IDispatcher dispatcher, Action proceed, Action<Exception> onError)
        {
            // The command catches exceptions from proceed and reports them to onError; if the
            // dispatcher drops the command, onError gets an exception saying so.
            var result = dispatcher.Dispatch(() =>
            {
                try
                {
                    proceed();
                }
                catch (Exception ex)
                {
                    onError(ex);
                }
            },
                                  () => onError(new Exception("Dropped")));
            if (result)
                return true;
            // Reached when the dispatcher refused the command outright, for example because it is
            // disposed or stopping, so onError is still told.
            onError(new Exception("Dropped"));
            return false;
        }

        public static List<Tuple<TItem, Exception>> ForEach<TItem>(this IDispatcher dispatcher, IEnumerable<TItem> items, Action<TItem> action, Action<TItem, Exception> onError = null)
        {
            // The counter starts at 1 before the loop, so early completions can't reach zero while
            // items are still being dispatched; the final decrement after the loop removes that
            // extra count. Example: two items raise it to 3, each finished item lowers it by one,
            // and whichever decrement reaches 0 sets the event.
            var counter = new[] { 0 };
            var ev = new ManualResetEvent(false);
            var result = new List<Tuple<TItem, Exception>>();

            Interlocked.Increment(ref counter[0]);
            foreach (var item in items)
            {
                Interlocked.Increment(ref counter[0]);
                var item1 = item;
                dispatcher.Dispatch(() =>
                                        {
                                            action(item1);
                                            if (Interlocked.Decrement(ref counter[0]) <= 0)
                                                ev.Set();
                                        },
                                    e =>
                                        {
                                            if (onError != null)
                                                onError(item1, e);
                                            // Failures arrive from other threads, so the result
                                            // list is locked; only failed or dropped items end up
                                            // in it.
                                            lock (result)
                                                result.Add(new Tuple<TItem, Exception>(item1, e));
                                            if (Interlocked.Decrement(ref counter[0]) <= 0)
                                                ev.Set();
                                        });

            }
            if (Interlocked.Decrement(ref counter[0]) <= 0)
                ev.Set();
            ev.WaitOne();
            return result;
        }
    }
}
