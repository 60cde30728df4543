namespace CLIWrapper
{
	/// <summary>
	/// Denoiser (noise supression) modes.
	/// </summary>
	public enum DenoiserMode
	{
		/// <summary>
		/// Microphone mode. For microphone comments in commercials.
		/// </summary>
		E_NOISE_MODE_MICROPHONE = 1,

		/// <summary>
		/// Phone line mode. For phone feeds acquired through hybrids.
		/// </summary>
		E_NOISE_MODE_PHONELINE = 0,
	};
}
