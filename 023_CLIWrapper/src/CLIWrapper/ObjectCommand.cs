namespace CLIWrapper
{
	/// <summary>
	/// Object commands IDs list.
	/// </summary>
	public enum ObjectCommand
	{
		/// <summary>
		/// Last command ID.
		/// </summary>
		E_OBJECTCMD_LAST = 2,
	
		/// <summary>
		/// Turn object on.
		/// </summary>
		E_CMD_ON = 1,
		
		/// <summary>
		/// Turn object off.
		/// </summary>
		E_CMD_OFF = 0,
	};
}
