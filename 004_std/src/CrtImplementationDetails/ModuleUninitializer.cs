/*
 * Collects EventHandler callbacks and runs them when the current AppDomain unloads or the process
 * exits. The static constructor builds a single instance that subscribes to both events and keeps
 * the callbacks on its own Stack. AddHandler pushes callbacks and SingletonDomainUnload runs them
 * newest first, both under one static lock.
 */
using System;
using System.Collections.Generic;

namespace CrtImplementationDetails
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    internal class ModuleUninitializer : System.Collections.Stack
    {
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // lockTaken becomes true only once the lock is held, so the finally block releases
                // it only in that case.
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler ahead of time so it can run during unload.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is assigned first, so it exists before the instance can be reached.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate serves both events, so either one runs the same stack of handlers.
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                System.Collections.IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // If a handler throws, the later handlers are skipped and the outer finally
                    // still releases the lock.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }
    }
}
