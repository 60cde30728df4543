/*
 * Takes a lock through LockHelpers on the given monitor for the object's lifetime, or does nothing
 * when the monitor is null.
 */
using System;
using System.Threading;

namespace RALMEFEN.Utils
{
	public class OptionalLock : IDisposable
	{
		private Object m_monitor;
		private IDisposable m_locker;

		public OptionalLock(Object _monitor)
		{
			if ((m_monitor = _monitor) != null) {
				m_locker = LockHelpers.Lock(m_monitor);
			}
		}

		public void Dispose()
		{
			if (m_locker != null) {
				m_locker.Dispose();
			}
		}
	}
}
