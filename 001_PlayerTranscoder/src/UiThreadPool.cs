/*
 * Holds one shared dispatcher. Init creates it only if it is absent and starts it on every call;
 * Dispose disposes and clears it so a later Init builds a new one.
 */
using System;
using ThreadingTools;

namespace PlayerTranscoder
{
    public class UiThreadPool
    {
        public static IDispatcher Dispatcher { get; private set; }

        public static void Init()
        {
            if (Dispatcher == null)
                Dispatcher = new MultiThreadingDisptacher("UiThreadPool", 4, -1);
            Dispatcher.Start();
        }

        public static void Dispose()
        {
            ((IDisposable)Dispatcher).Dispose();
            Dispatcher = null;
        }
    }
}
