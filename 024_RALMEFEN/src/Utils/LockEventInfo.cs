using System;

namespace RALMEFEN.Utils
{
	public enum LockEvent
	{
		Aquired,
		Released
	}

	/// <summary>
	/// One acquire or release recorded by Lock while monitoring is on; see Lock.ProcessLockEvent.
	/// </summary>
	public class LockEventInfo
	{
		#region Properties

		public DateTime Time { get; set; }
		public LockEvent Event { get; set; }
		public object Monitor { get; set; }
		public int ThreadId { get; set; }
		public string ThreadName { get; set; }
		public int ReentranceCount { get; set; }

		#endregion
	}
}
