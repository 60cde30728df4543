/*
 * Keeps one process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the shared lock and the single
 * instance, and that instance's constructor hooks SingletonDomainUnload to both events. AddHandler
 * pushes under the lock, and the unload handler takes the same lock and calls the callbacks newest
 * first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using System.Threading;

namespace ModuleUnloadSupport
{
    public class ModuleUninitializer: Stack
    {
        private static object @lock;

        [SecuritySafeCritical]
        public void AddHandler(EventHandler handler)
        {
            bool flag = false;
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // flag becomes true only once the lock is held, so the finally block releases it
                // only if Enter succeeded.
                Monitor.Enter(@lock, ref flag);
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// The lock is assigned before the instance is created and published, so it already exists
        /// when AddHandler is reached through _ModuleUninitializer.
        /// </summary>
        [SecurityCritical]
        static ModuleUninitializer() { @lock = new object(); ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer(); }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler value = new EventHandler(this.SingletonDomainUnload);
            // The same delegate serves both events, so each firing walks the whole stack again.
            AppDomain.CurrentDomain.DomainUnload += value;
            AppDomain.CurrentDomain.ProcessExit += value;
        }

        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool flag2 = false;
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref flag2);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // Stack enumeration starts at the top, so if handler A is added and then B, B
                    // runs first and then A. A throwing handler ends the loop, but the finally
                    // blocks still release the lock.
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
                if (flag2)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        public static ModuleUninitializer _ModuleUninitializer;
    }
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        public OpenMPWithMultipleAppdomainsException() { }

        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context) { }
    }
}
