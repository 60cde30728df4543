namespace RALMEFEN.Utils
{
	/// <summary>
	/// Flags: the enum is [Flags] and states combine bitwise; Values: whole values are compared.
	/// </summary>
	public enum StateManagerMode
	{
		Flags,
		Values
	}

	public interface IStateManager
	{
	}
}
