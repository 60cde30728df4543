/*
 * Declares the kernel32 imports for a waitable timer. SetLastError lets a caller read the Win32
 * error code through Marshal.GetLastWin32Error after a call fails.
 */
using System;
using System.Runtime.InteropServices;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// kernel32 waitable timer functions used by WaitableTimer (Windows only).
	/// </summary>
	internal static class SafeNativeMethods
	{
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern IntPtr CreateWaitableTimer(IntPtr lpTimerAttributes, bool bManualReset, IntPtr lpTimerName);

		/// <summary>
		/// pDueTime is passed by reference as a 64-bit value, and the completion routine and its
		/// argument are raw pointers.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool SetWaitableTimer(IntPtr hTimer, ref long pDueTime, int lPeriod, IntPtr pfnCompletionRoutine, IntPtr lpArgToCompletionRoutine, bool fResume);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool CancelWaitableTimer(IntPtr hTimer);
	}
}
