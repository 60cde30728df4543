/*
 * Wraps one background thread that runs a supplied delegate once, adding logging and a bounded
 * stop. Start and Stop go through the NeedWork setter. True creates the thread and blocks until it
 * is running. False signals m_AwakeEvent so a Sleep inside the delegate returns early, then joins
 * for up to Delay ms and aborts the thread if it has not ended. The delegate can poll NeedWork and
 * use Sleep as a wait that Awake or Stop cuts short.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using log4net;

namespace RALMEFEN.Utils
{
    public delegate void OnThreadExceptionDelegate(Exception ex);
    public class ThreadClass
    {
        private static readonly ILog Log = Log4netWrapper.GetLogger();

        public delegate void TreadFuncDelegate();

        /// <summary>
        /// Calls the Windows GetCurrentThreadId function for the native thread id, which differs
        /// from ManagedThreadId; it is used only in log text.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        public static extern uint GetCurrentNativeThreadId();

        /// <summary>
        /// Volatile because the controlling thread writes it and the worker reads it.
        /// </summary>
        private volatile bool m_NeedWork;
        private Thread m_Thread;
        private AutoResetEvent m_AwakeEvent = new AutoResetEvent(false);
        private ThreadPriority m_Priority = ThreadPriority.Normal;
        private string m_Name;
        /// <summary>
        /// Milliseconds that Stop waits in Join before aborting.
        /// </summary>
        private int m_delay = 5000;
        private ManualResetEvent m_StartEvent;
        private TreadFuncDelegate m_TreadFunc;

        public ThreadClass(TreadFuncDelegate treadFunc)
        {
            this.m_TreadFunc = treadFunc;
        }

        public bool IsActive
        {
            get { return (m_Thread != null && m_Thread.IsAlive); }
        }

        public bool NeedWork
        {
            get { return m_NeedWork; }
            set
            {
                if (value)
                {
                    // Clears a signal left by an earlier Stop or Awake, so the first Sleep of the
                    // new run does not return at once.
                    m_AwakeEvent.Reset();
                    m_NeedWork = true;
                    // A new event for each start; the caller blocks on it below until WorkThread
                    // sets it, so Start returns only once the thread is running.
                    m_StartEvent = new ManualResetEvent(false);
                    m_Thread = new Thread(new ThreadStart(this.WorkThread));
                    // Priority and name are applied before Start; later Name changes do not reach
                    // a running thread, while Priority changes do.
                    m_Thread.Priority = m_Priority;
                    if (!String.IsNullOrEmpty(m_Name))
                    {
                        Log.DebugFormat("Thread with id: {0} named: '{1}' started...",
                            m_Thread.ManagedThreadId, m_Name);
                        m_Thread.Name = m_Name;
                    }
                    m_Thread.IsBackground = true;

                    // Starting work thread
                    m_Thread.Start();
                    // Wait when m_Thread is running
                    m_StartEvent.WaitOne();
                    m_StartEvent = null;
                    Log.DebugFormat("Thread with id: {0} started...", m_Thread.ManagedThreadId);
                }
                else
                {
                    m_NeedWork = false;
                    // If thread is sleeped awake it
                    m_AwakeEvent.Set();
                    // When the thread stops itself, joining would wait on itself forever, so only
                    // the flag and the awake event are set, and the thread ends when its delegate
                    // returns.
                    if ((m_Thread != null) && (Thread.CurrentThread.ManagedThreadId == m_Thread.ManagedThreadId))
                    {
                        Log.DebugFormat("Thread with id: {0} stopping by itself...", m_Thread.ManagedThreadId);
                    }
                    else if (m_Thread != null)
                    {
                        //  Waiting for thread's termination
                        if (!m_Thread.Join(this.Delay))
                        {
                            // Join timed out after Delay ms (default 5000). The thread is logged
                            // by name or id, then Abort raises ThreadAbortException in it, which
                            // WorkThread catches and logs.
                            if (String.IsNullOrEmpty(m_Thread.Name))
                            {

                                Log.WarnFormat("ThreadClass Work Thread with id: {0} can't exit. Aborting...",
                                    m_Thread.ManagedThreadId);


                            }
                            else
                            {

                                Log.WarnFormat("ThreadClass Work Thread with name: '{0}' can't exit. Aborting...",
                                    m_Thread.Name);
                            }
                            // If thread is not terminated - abort it
                            m_Thread.Abort();

                            Log.DebugFormat("ThreadClass's Work Thread with id: {0} named: '{1}' stopped...",
                                m_Thread.ManagedThreadId,
                                (String.IsNullOrEmpty(m_Name)) ? "None" : m_Name);
                        }
                    }
                    // Cleared on every stop path, so IsActive reports false afterwards even while
                    // a self-stopping thread is still finishing its delegate.
                    m_Thread = null;
                }
            }
        }

        public void Interrupt()
        {
            if (this.IsActive)
            {
                // Raises ThreadInterruptedException when the thread is in, or next enters, a
                // blocking wait; WorkThread's general catch logs it and the thread ends.
                m_Thread.Interrupt();

            }
        }

        private void WorkThread()
        {
            // Exceptions from the delegate do not leave this method; they are logged, and the
            // thread then exits. A ThreadAbortException is raised again by the runtime after its
            // catch block.
            string ThreadIDInfo = String.Format("Name={0}, NativeThreadID={1}, ManagedThreadID={2}",
                this.m_Name,
                ThreadClass.GetCurrentNativeThreadId(),
                Thread.CurrentThread.ManagedThreadId);

            try
            {

                Log.DebugFormat("ThreadClass.WorkThread: thread started, {0}", ThreadIDInfo);

                // report that thread is started 
                m_StartEvent.Set();
                // Invocation of delegate
                m_TreadFunc();
            }
            catch (ThreadAbortException)
            {

                Log.WarnFormat("ThreadClass.WorkThread: Work Thread is aborted, {0}", ThreadIDInfo);

            }
            catch (Exception ex)
            {

                Log.Error(String.Format("ThreadClass.WorkThread: An exception in Work Thread is occured, {0}:",
                    ThreadIDInfo), ex);

            }
            Log.DebugFormat("ThreadClass.WorkThread: Work Thread is exiting, {0}", ThreadIDInfo);
        }

        public ThreadPriority Priority
        {
            get { return (m_Priority); }
            set
            {
                m_Priority = value;
                if ((m_Thread != null) && m_Thread.IsAlive)
                {
                    m_Thread.Priority = m_Priority;
                }
            }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int Delay
        {
            get { return (m_delay); }
            set { m_delay = value; }
        }

        public void Start()
        {
            this.NeedWork = true;
        }

        public void Stop()
        {
            this.NeedWork = false;
        }
        /// <summary>
        /// Returns true when woken by Awake or Stop, and false when msec pass without a signal. The
        /// auto-reset event consumes the signal, so one Awake wakes one Sleep.
        /// </summary>
        public bool Sleep(int msec)
        {
            return (m_AwakeEvent.WaitOne(msec, false));
        }

        public void Awake()
        {
            m_AwakeEvent.Set();
        }
    }
}
