using ErrorsHandling;

namespace PlayerGUI
{
	/// <summary>
	/// Tells the user that the sound output device failed.
	/// </summary>
	public static class PlayerError
	{
		public static void ShowDefaultWavOutDeviceError()
		{
			ShowDefaultWavOutDeviceError("PlayerWrapperNoOutputDevice");
		}

		/// <summary>
		/// The message is a resource tag or a text already made from one.
		/// </summary>
		public static void ShowDefaultWavOutDeviceError(string message)
		{
			Warnings.ShowWarning(message);
		}
	}
}
