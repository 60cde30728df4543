using System;
using System.Threading;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Represents a timer that can be used in a synchronization scenario.  Users can wait for the
	/// timer to become signaled either as a one-time event or periodically.
	/// </summary>
	public class WaitableTimer: WaitHandle
	{
		#region Consts
		/// <summary>
		/// Difference between DateTime.MinValue and DateTime.FromFileTimeUtc(0).
		/// </summary>
		private const long m_fileTimeToDateTimeDelta = 504911232000000000L;
		#endregion

		#region Properties
		/// <summary>
		/// Returns timer state.
		/// </summary>
		public bool IsSet => m_isSet;
		#endregion
		/// <summary>
		/// Creates a new WaitableTimer instance.
		/// </summary>
		/// <param name="manualReset">
		/// A value indicating whether the instance will act as a manual reset or automatic reset event.  In the
		/// case of a manual reset event, the timer will remain in a signaled state once signaled until the user
		/// call Reset or Cancel.  In the case of an automatic reset timer, the timer will automatically acknowledge
		/// that it is signaled once a wait handle operation is done.
		/// </param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true)]
		public WaitableTimer(bool manualReset)
		{
			Handle = SafeNativeMethods.CreateWaitableTimer(IntPtr.Zero, manualReset, IntPtr.Zero);
		}
		/// <summary>
		/// Schedules an absolute time for the timer's signal.  The signal will trigger just once.  The user must
		/// call either Reset or Cancel to reset the timer before attempting to call Set again.
		/// </summary>
		/// <param name="dueTime">The time at which the timer should become signaled.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true)]
		public void SetAbsolute(DateTime dueTime, TimeSpan period)
		{
			// A positive value makes the Win32 timer treat the time as absolute; dueTime is
			// converted to UTC first.
			long fileTime = dueTime.ToUniversalTime().Ticks - m_fileTimeToDateTimeDelta;
			SafeNativeMethods.SetWaitableTimer(
					Handle,
					ref fileTime,
					(int) period.TotalMilliseconds,
					IntPtr.Zero,
					IntPtr.Zero,
					false);
			m_isSet = true;
		}
		/// <summary>
		/// Schedules an absolute time for the timer's signal.  The signal will trigger just once.  The user must
		/// call either Reset or Cancel to reset the timer before attempting to call Set again.
		/// </summary>
		/// <param name="dueTime">The time at which the timer should become signaled.</param>
		public void SetAbsolute(DateTime dueTime)
		{
			SetAbsolute(dueTime, TimeSpan.Zero);
			m_isSet = true;
		}
		/// <summary>
		/// Schedules a relative time for the timer's signal.  If period is specified, the signal will trigger
		/// until cancelled by the user.l
		/// </summary>
		/// <param name="dueTime">The time at which the timer should trigger, relative to the time Set is called.</param>
		/// <param name="period">
		/// If this parameter is non-zero, the signal will trigger again each time the period elaspes until the signal
		/// is acknowledged.
		/// </param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true)]
		public void Set(TimeSpan dueTime, TimeSpan period)
		{
			// A negative value means a time relative to now in 100-ns units, which matches
			// TimeSpan ticks.
			long fileTime = -dueTime.Ticks;
			SafeNativeMethods.SetWaitableTimer(
					Handle,
					ref fileTime,
					(int) period.TotalMilliseconds,
					IntPtr.Zero,
					IntPtr.Zero,
					false);
			m_isSet = true;
		}
		/// <summary>
		/// Schedules a relative time for the timer's signal.  If period is specified, the signal will trigger
		/// until cancelled by the user.l
		/// </summary>
		/// <param name="dueTime">The time at which the timer should trigger, relative to the time Set is called.</param>
		public void Set(TimeSpan dueTime)
		{
			Set(dueTime, TimeSpan.Zero);
			m_isSet = true;
		}

		/// <summary>
		/// Cancels the timer.  If the timer was in a signaled state before cancelling, it will no longer be signaled.
		/// </summary>
		public void Cancel()
		{
			SafeNativeMethods.CancelWaitableTimer(Handle);
			m_isSet = false;
		}
		/// <summary>
		/// Releases all resources used by the WaitHandle.
		/// </summary>
		protected override void Dispose(bool explicitDisposing)
		{
			// Cancels before the handle is released, so no signal is left pending.
			Cancel();
			base.Dispose(explicitDisposing);
		}
		/// <summary>
		/// True if the timer is set, false otherwise.
		/// </summary>
		private volatile bool m_isSet;
    }
}
