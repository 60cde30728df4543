/*
 * Wraps one static SynchronizationContext so any thread can run work on it, asynchronously through
 * Post or blocking through Send. Init must be called before any Post or Send, since they use the
 * stored context without checks. AfterPost registers a single pending action. Each invoker
 * dispatched while that action is pending hooks its completion, and the first invoker to finish
 * posts the action and clears it.
 */
using System;
using System.Threading;
using LogLib;

namespace PlayerTranscoder
{
    public class UiContext
    {
        /// <summary>
        /// Carries a Send result back out of the callback through the context's state argument.
        /// </summary>
        public class OutData<T>
        {
            public T Data;
        }

        private static SynchronizationContext _context;
        private static DynamicInvoker _afterPost;

        static public bool Initialized
        {
            get { return _context != null; }
        }

        static public void Init(SynchronizationContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Registering again before the pending action runs replaces it.
        /// </summary>
        static public void AfterPost(Action method)
        {
            _afterPost = DynamicInvoker.Make(method);
        }

        /// <summary>
        /// The field is cleared before posting, so when several invokers hooked EvInvoked, only the
        /// first to finish posts the action and the rest find null.
        /// </summary>
        static private void AfterPost()
        {
            if (_afterPost != null)
            {
                var invoker = _afterPost;
                _afterPost = null;
                _context.Post(invoker.Invoke, null);
            }
        }

        #region Асинхронная отправка

        static private void Post(DynamicInvoker invoker)
        {
            if (_afterPost != null)
                invoker.EvInvoked += AfterPost;

            // Failures to post are logged and swallowed, so the caller never sees them; Send has
            // no such catch.
            try
            {
                _context.Post(invoker.Invoke, null);
            }
            catch (Exception ex)
            {
                Logger.GetLogger().Warn("post exception bad", ex);
            }
        }

        static public void Post(Action method)
        {
            Post(DynamicInvoker.Make(method));
        }

        static public void Post<T>(Action<T> method, T data)
        {
            Post(DynamicInvoker.Make(method, data));
        }

        static public void Post<T1T, T2T>(Action<T1T, T2T> method, T1T data1, T2T data2)
        {
            Post(DynamicInvoker.Make(method, data1, data2));
        }

        #endregion

        
        #region Синхронная отправка

        static private void Send(DynamicInvoker invoker)
        {
            if (_afterPost != null)
                invoker.EvInvoked += AfterPost;

            _context.Send(invoker.Invoke, null);
        }

        static public void Send(Action method)
        {
            Send(DynamicInvoker.Make(method));
        }

        static public void Send<T>(Action<T> method, T data)
        {
            Send(DynamicInvoker.Make(method, data));
        }

        static public void Send<T1T, T2T>(Action<T1T, T2T> method, T1T data1, T2T data2)
        {
            Send(DynamicInvoker.Make(method, data1, data2));
        }

        /// <summary>
        /// Passing the bound Invoke delegate routes this through Send(Action), which wraps it in a
        /// second invoker before dispatch.
        /// </summary>
        static public void Send<T1T, T2T, T3T>(Action<T1T, T2T, T3T> method, T1T data1, T2T data2, T3T data3)
        {
            Send(DynamicInvoker.Make(method, data1, data2, data3).Invoke);
        }
        #endregion

        /// <summary>
        /// Blocks until the callback has stored its result in the holder, then returns it. This
        /// overload does not hook the pending AfterPost action.
        /// </summary>
        static public T Send<T>(Func<T> method)
        {
            var outer = new OutData<T>();
            _context.Send(
                (obj) => ((OutData<T>)obj).Data = method(), outer);
            return outer.Data;
        }

    }
}
