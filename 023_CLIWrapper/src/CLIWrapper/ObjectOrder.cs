namespace CLIWrapper
{
	/// <summary>
	/// Processing objects order types.
	/// </summary>
	public enum ObjectOrder
	{
		/// <summary>
		/// Hi/Lo equalizer filter.
		/// </summary>
		E_HLFILTER = 5,

		/// <summary>
		/// Wave compressor/stretcher.
		/// </summary>
		E_STRETCHER = 4,
		
		/// <summary>
		/// Speech search assistant.
		/// </summary>
		E_SPEECH_SEARCH = 3,
		
		/// <summary>
		/// Automatic gain control (lowers loud sounds and some other wizardry).
		/// </summary>
		E_AGC = 2,
		
		/// <summary>
		/// Signal denoiser.
		/// </summary>
		E_DENOISER = 1,
		
		/// <summary>
		/// Volume control and mixer object.
		/// </summary>
		E_MIXER = 0,
	};
}
