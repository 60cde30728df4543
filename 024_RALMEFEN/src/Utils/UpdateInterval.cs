using System;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Provide basic functionality for timed update.
	/// </summary>
	public class UpdateInterval
	{
		/// <summary>
		/// Interval has elapsed.
		/// </summary>
		public bool Elapsed => ( DateTime.Now - m_lastUpdated > m_interval );

		#region Fields

		/// <summary>
		/// Update interval.
		/// </summary>
		private TimeSpan m_interval = TimeSpan.MinValue;

		/// <summary>
		/// Last update timestamp.
		/// </summary>
		private DateTime m_lastUpdated = DateTime.MinValue;

		#endregion

		/// <summary>
		/// Default initialization.
		/// </summary>
		/// <param name="_interval"></param>
		public UpdateInterval( TimeSpan _interval )
		{
			m_interval = _interval;
		}

		/// <summary>
		/// Re-uses the interval object.
		/// </summary>
		public void Reset()
		{
			// Restarts the interval from now.
			m_lastUpdated = DateTime.Now;
		}

	}
}
