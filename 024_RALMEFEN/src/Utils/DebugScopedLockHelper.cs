using System;
using System.Collections.Generic;
using log4net;
using System.Diagnostics;
using System.Text;

namespace RALMEFEN.Utils
{
    /// <summary>
    /// Class contains methods for debug scoped locks
    /// </summary>
    public class DebugScopedLockHelper
    {
        /// <summary>
        /// Value indicated whether debug mode is enabled for ScopedLock 
        /// </summary>
        public bool IsDebugScopedLock
        {
            get { return m_isDebugScopedLock; }
        }

        /// <summary>
        /// Lazily created singleton. The type lock keeps two threads from each building one.
        /// </summary>
        public static DebugScopedLockHelper Instance
        {
            get
            {
                lock (typeof(DebugScopedLockHelper))
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new DebugScopedLockHelper();
                    }

                    return m_Instance;
                }
            }
        }

        /// <summary>
        /// Timeout for thread sleeping
        /// </summary>
        private int m_sleepTimeout = 600000;
        /// <summary>
        /// Thread
        /// </summary>
        private ThreadClass m_Thread;
        /// <summary>
        /// Value indicated whether debug mode is enabled for ScopedLock 
        /// </summary>
        private bool m_isDebugScopedLock;

        private static DebugScopedLockHelper m_Instance;
        private static readonly ILog Log = Log4netWrapper.GetLogger();

        /// <summary>
        /// The flag is read only once per process, so a registry change takes effect after a
        /// restart.
        /// </summary>
        private DebugScopedLockHelper()
        {
            //Try to read 'IsDebugEnabled' value from registry. Default: 'disabled' (0)
            m_isDebugScopedLock = 0 != (int)RegistryHelper.ReadRegistryValue("ScopedLock", "IsDebugEnabled", 0);
            Log.DebugFormat("DebugScopedLockHelper.DebugScopedLockHelper: Debug mode for ScopedLock {0}", m_isDebugScopedLock ? "is enabled" : "is diabled");
        }

        /// <summary>
        /// Does nothing when debug mode is off. Stop then has no thread to stop.
        /// </summary>
        public void Start()
        {
            if (m_isDebugScopedLock)
            {
                m_Thread = new ThreadClass(ThreadFunc);
                m_Thread.Name = "DebugLock";
                m_Thread.Start();
            }
        }

        public void Stop()
        {
            if (m_Thread != null)
            {
                m_Thread.Stop();
            }
        }

        private void ThreadFunc()
        {
            while (m_Thread.NeedWork)
            {
                DebugPrint();

                // 600000 ms makes one dump every 10 minutes.
                m_Thread.Sleep(m_sleepTimeout);
            }
        }
        /// <summary>
        /// Returns value indicated whether stacktrace should be printed or not
        /// </summary>
        /// <returns>True if stacktrace should be printed and False if not</returns>
        private bool isPrintStackTrace()
        {
            //Try to read 'IsPrintStackTrace' value from registry. Default: 'disabled' (0)
            return 0 != (int)RegistryHelper.ReadRegistryValue("ScopedLock", "IsPrintStackTrace", 0);
        }
        /// <summary>
        /// Write to log data about all locked threads
        /// </summary>
        private void DebugPrint()
        {
            List<ScopedLock.ScopedLockInfo> lockInfoList = ScopedLock.LockedObjectInfo;
            // Nothing is logged while no lock is held.
            if (lockInfoList.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("=== Scoped lock debug. Locked threads: ===");
                // Read on every dump, so stack traces can be switched on without a restart.
                bool printStackTrace = isPrintStackTrace();

                foreach (ScopedLock.ScopedLockInfo info in lockInfoList)
                {
                    // Each entry is caught on its own, so one dead or unreachable thread does not
                    // abort the whole dump.
                    try
                    {
                        string thrName = string.IsNullOrEmpty(info.m_Thread.Name) ? info.m_Thread.ManagedThreadId.ToString() : string.Format("'{0}' ({1})", info.m_Thread.Name, info.m_Thread.ManagedThreadId);

                        if (printStackTrace)
                        {
                            // StackTrace for another thread needs that thread suspended. It is
                            // resumed right after capture.
                            info.m_Thread.Suspend();
                            try
                            {
                                StackTrace trace = new StackTrace(info.m_Thread, true);
                                sb.AppendFormat("\nThread: {0}, Object: '{1}', Stack trace:\n{2}", thrName, info.m_LockObj, trace);
                            }
                            finally
                            {
                                info.m_Thread.Resume();
                            }
                        }
                        else
                        {
                            sb.AppendFormat("\nThread: {0}, Object: '{1}'", thrName, info.m_LockObj);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WarnFormat("Exception in debug print lock thread: {0}", ex.ToString());
                    }
                }

                Log.Debug(sb.ToString());
            }
        }
    }
}
