/*
 * Implements ISynchronizeInvoke by queuing delegates for one dedicated worker thread, which runs
 * them in arrival order. A caller enqueues a CallInfo into the synchronized queue and signals
 * m_newCall; the worker wakes, drains the queue with DynamicInvoke and stores the result or
 * exception in the CallInfo. It then sets that call's Completed event, which releases callers
 * waiting in Invoke or EndInvoke. InvokeAsync calls carry no event and report nothing back.
 * Dispose sets m_stopThread, after which the worker drains the queue once more and exits.
 */
using System;
using System.Collections;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics;

namespace RALMEFEN.Utils
{
    #region AsyncWorker
    public class SyncWorker : MarshalByRefObject, ISynchronizeInvoke, IDisposable
    {
        private string m_creator;

        #region private class CallInfo
        /// <summary>
        /// One queued call, which also serves as its IAsyncResult. Completed exists only when a
        /// caller will wait, and AdditionTime records when the call was queued for the timeout
        /// check.
        /// </summary>
        private class CallInfo: IAsyncResult
        {
            public Delegate     Method;
            public object[]     Args;
            public ManualResetEvent    Completed;
            public object       RetVal;
            public Exception    Exception;
            public DateTime     AdditionTime;

            public CallInfo(Delegate method, object[] arg, bool needWait)
            {
                this.Method = method;
                this.Args   = arg;
                if (needWait)
                    Completed = new ManualResetEvent(false);
                this.AdditionTime = DateTime.Now;
            }

            
            #region IAsyncResult Members

            public object AsyncState
            {
                get
                {
                    return null;
                }
            }

            public bool CompletedSynchronously
            {
                get
                {
                    return false;
                }
            }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    return Completed;
                }
            }

            public bool IsCompleted
            {
                get
                {
                    // WaitOne(0) checks without blocking; this is always false for InvokeAsync
                    // calls, which have no event.
                    return Completed != null && Completed.WaitOne(0, false);
                }
            }

            #endregion
        }
        #endregion

        /// <summary>
        /// Longest time a call may wait in the queue before it is failed instead of run; zero turns
        /// the check off.
        /// </summary>
        private TimeSpan    m_timeout;

        protected Queue                 m_pendingCalls = Queue.Synchronized(new Queue());
        /// <summary>
        /// An auto-reset event merges several Set calls made before the worker wakes into one
        /// signal, which is why ProcessQueue drains the whole queue rather than one item.
        /// </summary>
        protected AutoResetEvent        m_newCall = new AutoResetEvent(false);
        protected ManualResetEvent      m_stopThread = new ManualResetEvent(false);
        protected Thread                m_worker;

        public SyncWorker(ApartmentState _state, TimeSpan _timeout)
            : this(_state, _timeout, true)
        { }

        public SyncWorker():
            this(ApartmentState.Unknown, TimeSpan.Zero, true)
        {}

        /// <summary>
        /// A negative timeout is rejected. m_creator joins the declaring type and name of the
        /// method one stack frame above this constructor, for the worker thread's name. With
        /// _hasThread false no thread starts and m_worker stays null, so InvokeRequired is true on
        /// every thread and queued calls run only when ProcessQueue is called.
        /// </summary>
        protected SyncWorker(ApartmentState _state, TimeSpan _timeout, bool _hasThread)
        {
            if (_timeout < TimeSpan.Zero)
                throw new ArgumentException("Timeout cannot be less then 0!", "_timeout");

            StackTrace     trace  = new StackTrace();
            MethodBase method = trace.GetFrame(1).GetMethod();
            m_creator = method.DeclaringType + "::" + method.Name;

            this.m_timeout = _timeout;

            if (_hasThread)
            {
                m_worker = new Thread(new ThreadStart(Worker));
                if (_state != ApartmentState.Unknown)
                    m_worker.SetApartmentState(_state);
                m_worker.Start();
            }
            
        }

        #region ISynchronizeInvoke Members

        public object EndInvoke(IAsyncResult result)
        {
            CallInfo ci = (CallInfo)result;

            // Blocks until the worker has run the call, then closes its event. A stored exception
            // is rethrown wrapped in TargetInvocationException, and a result not made by this
            // class's BeginInvoke fails the cast with InvalidCastException.
            ci.Completed.WaitOne();

            ci.Completed.Close();

            if (ci.Exception != null)
            {
                throw new TargetInvocationException("Internal component error", ci.Exception);
            }
            return ci.RetVal;
        }

        public object Invoke(Delegate method, object[] args)
        {
            // On the worker thread the delegate runs directly, because queuing it and waiting
            // would block the only thread that could run it.
            if (InvokeRequired)
            {
                CallInfo ci = new CallInfo(method, args, true);

                m_pendingCalls.Enqueue(ci);
                m_newCall.Set();

                ci.Completed.WaitOne();

                ci.Completed.Close();

                if (ci.Exception != null)
                {
                    throw new TargetInvocationException("Internal component error", ci.Exception);
                }
                return ci.RetVal;
            }
            else
                return method.DynamicInvoke(args);
        }

        public object Invoke(Delegate method)
        {
            return Invoke(method, null);
        }

        public bool InvokeRequired
        {
            get 
            {
                return !(Thread.CurrentThread == m_worker);
            }
        }


        #endregion

        #region ISynchronizeInvoke Members

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            CallInfo ci = new CallInfo(method, args, true);

            m_pendingCalls.Enqueue(ci);
            m_newCall.Set();

            return ci;
        }

        /// <summary>
        /// No event is created, so results and exceptions are dropped, and such calls still queued
        /// at shutdown are skipped.
        /// </summary>
        public void InvokeAsync(Delegate method, object[] args)
        {
            CallInfo ci = new CallInfo(method, args, false);

            m_pendingCalls.Enqueue(ci);
            m_newCall.Set();
        }

        public void InvokeAsync(Delegate method)
        {
            CallInfo ci = new CallInfo(method, null, false);

            m_pendingCalls.Enqueue(ci);
            m_newCall.Set();
        }
        #endregion

        #region IDisposable Members

        public virtual void Dispose()
        {
            if (m_worker != null)
            {
                m_stopThread.Set();
                // Waits for the worker to finish its final drain before the events are closed,
                // since the worker still waits on them until then.
                m_worker.Join();
                m_worker = null;
            }

            m_newCall.Close();
            m_newCall = null;
            m_stopThread.Close();
            m_stopThread = null;

            m_pendingCalls = null;
        }
        #endregion

        protected void ProcessQueue(bool _finishing)
        {
            while (m_pendingCalls.Count != 0)
            {
                CallInfo ci = (CallInfo)m_pendingCalls.Dequeue();

                // When finishing, fire-and-forget calls are skipped, but waited calls still run so
                // that blocked callers are released.
                if (_finishing && ci.Completed == null)
                    continue;
    
                try
                {
                    // Example: with a 2 s timeout, a call dequeued 3 s after it was queued gets a
                    // TimeoutException stored and its method is not run.
                    if (m_timeout != TimeSpan.Zero && DateTime.Now - ci.AdditionTime > m_timeout)
                    {
                        throw new TimeoutException("Method "+ci.Method.ToString()+" was not executed.");
                    }
                    ci.RetVal = ci.Method.DynamicInvoke(ci.Args);
                }
                catch(TargetInvocationException ex)
                {
                    // DynamicInvoke wraps the target's exception, so it is unwrapped here to store
                    // the exception the method actually threw.
                    ci.Exception  = ex.InnerException;
                }
                catch(Exception ex)
                {
                    ci.Exception  = ex;
                }

                if (ci.Completed != null)
                    ci.Completed.Set();
                else
                    if (ci.Exception != null && ! (ci.Exception is TimeoutException) )
                {
                }
                    

                ci = null;
            }            
        }

        private void Worker()
        {
            Thread.CurrentThread.Name = "SyncWorker ("+m_creator+")";

            WaitHandle[] events           = new WaitHandle[] { m_stopThread, m_newCall };

            // WaitAny returns the index of the signaled handle; the stop event is index 0, so it
            // ends the loop whenever it is signaled, even together with a new call, and then one
            // final drain runs.
            while (WaitHandle.WaitAny(events) != 0)
            {
                ProcessQueue(false);                
            }
            
            ProcessQueue(true);
        }
    }
    #endregion
}
