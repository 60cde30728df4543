using System;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Where a StateSwitchLoop switches the state: when it begins, or when it is disposed.
	/// </summary>
	public enum StateSwitchPlace
	{
		Begin,
		Finish
	}

	public interface IStateSwitchManager
	{
		/// <summary>
		/// Applies the first active switch that leaves the current state.
		/// </summary>
		void SwitchState();

		/// <summary>
		/// Holds the manager's state lock until disposed.
		/// </summary>
		IDisposable Lock();
	}
}
