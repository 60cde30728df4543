namespace CLIWrapper
{
	/// <summary>
	/// Default denoiser depth values.
	/// </summary>
	public enum DenoiserDepth
	{
		/// <summary>
		/// Depth change step
		/// </summary>
		E_NOISE_DEPTH_STEP = 1000,

		/// <summary>
		/// Default depth value
		/// </summary>
		E_NOISE_DEPTH_DEF = 20000,

		/// <summary>
		/// Max depth value
		/// </summary>
		E_NOISE_DEPTH_MAX = 36000,

		/// <summary>
		/// Min depth value
		/// </summary>
		E_NOISE_DEPTH_MINE = 6000,
	};
}
