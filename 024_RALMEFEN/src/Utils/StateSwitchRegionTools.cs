using System;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Simple extension for state switch manager disposable call.
	/// </summary>
	public static class StateSwitchRegionTools
	{
		/// <summary>
		/// Starts the switching sequence.
		/// </summary>
		/// <param name="_manager"></param>
		/// <param name="_place"></param>
		/// <returns></returns>
		public static IDisposable Loop( this IStateSwitchManager _manager, StateSwitchPlace _place )
		{
			// Use in a using block so the lock is released and the Finish switch runs.
			return new StateSwitchLoop( _manager, _place );
		}
	}
}
