using System;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Changes state from initial to final when disposes.
	/// </summary>
	public class StateSwitchLoop: IDisposable
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="_manager"></param>
		/// <param name="_place"></param>
		public StateSwitchLoop( IStateSwitchManager _manager, StateSwitchPlace _place )
		{
			if ( _manager != null )
			{
				this.m_manager = _manager;
				this.m_place = _place;
				// The manager lock is held for the lifetime of this object and released in
				// Dispose.
				this.m_locker = _manager.Lock();

				// With Begin the switch runs at once; with Finish it runs on Dispose.
				if ( m_place == StateSwitchPlace.Begin )
				{
					try
					{
						m_manager.SwitchState();
					}
					catch
					{
						m_locker.Dispose();
						throw;
					}
				}
			}
			else
			{
				throw new ArgumentNullException( "_manager" );
			}
		}

		/// <summary>
		/// Switches state.
		/// </summary>
		public void Dispose()
		{
			try
			{
				if ( m_place == StateSwitchPlace.Finish )
					m_manager.SwitchState();
			}
			finally
			{
				// Runs even when SwitchState throws, so the lock is never left held.
				m_locker.Dispose();
			}
		}

		#region Fields

		private IStateSwitchManager m_manager;
		private IDisposable m_locker;
		private StateSwitchPlace m_place = StateSwitchPlace.Finish;

		#endregion
	}
}
