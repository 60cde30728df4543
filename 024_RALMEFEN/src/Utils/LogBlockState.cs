namespace RALMEFEN.Utils
{
	/// <summary>
	/// A LogBlock is Idle until its start line is written (Initializing), then Initialized.
	/// </summary>
	public enum LogBlockState
	{
		Idle,
		Initializing,
		Initialized
	}
}
