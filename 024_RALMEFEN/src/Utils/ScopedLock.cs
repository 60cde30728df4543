using System;
using System.Collections.Generic;
using System.Threading;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Holds the monitor of an object for a using block and records the owning thread, so that
	/// DebugScopedLockHelper can dump the locks held.
	/// </summary>
	public class ScopedLock : IDisposable
	{
		public class ScopedLockInfo
		{
			public Thread m_Thread;
			public Object m_LockObj;
		}

		private static readonly List<ScopedLockInfo> m_locked = new List<ScopedLockInfo>();
		private readonly ScopedLockInfo m_info;

		/// <summary>
		/// A copy of the locks held at the time of the call.
		/// </summary>
		public static List<ScopedLockInfo> LockedObjectInfo
		{
			get
			{
				lock (m_locked) {
					return new List<ScopedLockInfo>(m_locked);
				}
			}
		}

		public ScopedLock(Object _lockObj)
		{
			if (_lockObj == null) {
				throw new ArgumentNullException("_lockObj");
			}

			Monitor.Enter(_lockObj);
			m_info = new ScopedLockInfo() { m_Thread = Thread.CurrentThread, m_LockObj = _lockObj };

			lock (m_locked) {
				m_locked.Add(m_info);
			}
		}

		public void Dispose()
		{
			lock (m_locked) {
				m_locked.Remove(m_info);
			}

			Monitor.Exit(m_info.m_LockObj);
		}
	}
}
