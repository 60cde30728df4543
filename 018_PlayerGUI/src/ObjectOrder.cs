namespace PlayerGUI
{
	/// <summary>
	/// The processing objects the player's buttons switch, numbered as the player core numbers them.
	/// </summary>
	public enum ObjectOrder
	{
		NOISESUPESSOR = 1,
		SPIRIT = 2,
		SPEECHSYNTH = 3
	}
}
