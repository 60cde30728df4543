/*
 * Extension methods that invoke an event delegate only when it is non-null: on the caller's
 * thread, on a thread-pool thread, or through reflection for an untyped Delegate. Because the
 * delegate arrives as an argument, the null test and the call act on the same snapshot of the
 * invocation list.
 */
using System;
using System.Reflection;
using System.Threading;

namespace RALMEFEN.Utils
{
    public static class EventTools
    {
        #region Public Methods

        #region EventHandler Related methods

        /// <summary>
        /// Runs synchronously, so handler exceptions reach the caller.
        /// </summary>
        public static void Raize<A>(this EventHandler<A> _handler, object _sender, A _args) where A : EventArgs
        {
            if (_handler != null)
            { _handler(_sender, _args); }
        }

        public static void Raize(this EventHandler _handler, object _sender, EventArgs _args)
        {
            if (_handler != null)
            { _handler(_sender, _args); }
        }

        #endregion

        #region EventHandlerAsync Related methods

        /// <summary>
        /// Returns at once and the handler runs later on a pool thread, so the caller never sees
        /// its exceptions and shares the args object with that thread.
        /// </summary>
        public static void RaizeAsync<A>(this EventHandler<A> _handler, object _sender, A _args) where A : EventArgs
        {
            WaitCallback func = null;

            if (_handler != null)
            {
                if (func == null)
                { func = (object x) => _handler(_sender, _args); }

                ThreadPool.QueueUserWorkItem(func);
            }
        }

        public static void RaizeAsync(this EventHandler _handler, object _sender, EventArgs _args)
        {
            WaitCallback func = null;

            if (_handler != null)
            {
                if (func == null)
                { func = (object x) => _handler(_sender, _args); }

                ThreadPool.QueueUserWorkItem(func);
            }
        }

        #endregion        

        /// <summary>
        /// DynamicInvoke wraps handler exceptions in TargetInvocationException; unwrapping lets
        /// callers catch the handler's own exception type. Argument types are checked against the
        /// delegate only at run time.
        /// </summary>
        public static void Raize<A>(this Delegate _handler, object _sender, A _args) where A : EventArgs
        {
            if (_handler != null)
            {
                try { _handler.DynamicInvoke(_sender, _args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
        }

        #endregion
    }
}
