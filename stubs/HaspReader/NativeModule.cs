// Stand-in for the HASP dongle runtime behind HaspReaderNet (014), compiled into that assembly.
// No key is ever present: every login for a reader fails, so no native reader is created.
internal static unsafe class NativeModule
{
	/// <summary>A reader of a feature's data on the key: none, as no key is present.</summary>
	public static HaspReader.IReader* CreateReader(uint _featureId, int _appId, HaspReader.Constants.Mode _mode)
	{
		return null;
	}

	/// <summary>A reader of an application's data on the key: none, as no key is present.</summary>
	public static HaspReader.IReader* CreateReader(int _appId, HaspReader.Constants.Mode _mode)
	{
		return null;
	}

	/// <summary>Logs out and frees a reader; this runtime never creates one.</summary>
	public static void ReleaseReader(HaspReader.IReader* _reader)
	{
	}
}
