/*
 * Wraps a delegate together with arguments fixed at creation, so it can be called later without
 * arguments and then announce the call through EvInvoked. DynamicInvoker discards the delegate's
 * result, while FunctionDynamicInvoker returns it. Both have an Invoke(object) overload that
 * ignores its argument, so it fits single-parameter callback shapes.
 */
using System;

namespace PlayerTranscoder
{
    public class DynamicInvoker
    {
        private readonly Delegate _method;
        private readonly object[] _data;
        private DynamicInvoker(Delegate method, object[] data)
        {
            _method = method;
            _data = data;
        }

        public static DynamicInvoker Make(Delegate method, params object[] data)
        {
            return new DynamicInvoker(method, data);
        }

        public void Invoke(object obj) { Invoke(); }
        public void Invoke()
        {
            // EvInvoked fires only after the delegate returns; if the target throws, DynamicInvoke
            // wraps the exception in TargetInvocationException and the event is skipped.
            _method.DynamicInvoke(_data);
            var evInvoked = EvInvoked;
            if (evInvoked != null) 
                evInvoked();
        }
        public event Action EvInvoked;
    }

    public class FunctionDynamicInvoker
    {
        private readonly Delegate _method;
        private readonly object[] _data;
        private FunctionDynamicInvoker(Delegate method, object[] data)
        {
            _method = method;
            _data = data;
        }

        public static FunctionDynamicInvoker Make(Delegate method, params object[] data)
        {
            return new FunctionDynamicInvoker(method, data);
        }

        public object Invoke(object obj) { return Invoke(); }
        public object Invoke()
        {
            object result = _method.DynamicInvoke(_data);
            var evInvoked = EvInvoked;
            if (evInvoked != null)
                evInvoked();
            return result;
        }
        public event Action EvInvoked;
    }
}
