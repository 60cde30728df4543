using System;

namespace HaspReaderNet
{
	/// <summary>
	/// A reader of the licence data on a key.
	/// </summary>
	public interface IReader : IDisposable
	{
		HaspReaderNet.Settings.BaseSettings GetSettings();

		HaspReaderNet.Settings.BaseSettings GetSettingsRW();
	}

	/// <summary>
	/// Where the key is looked for.
	/// </summary>
	public enum Mode
	{
		Local,
		Remote,
		Any
	}

	/// <summary>
	/// The applications whose licence data a key holds.
	/// </summary>
	public enum AppID
	{
		TrawlX,
		SLII,
		FileServer,
		TrawlLab,
		Defectolog,
		Atlas,
		VoiceGridSDK
	}
}
