// Stand-in for the native CWaveFile (an mmio wave file) of SYS.WaveFile (037), compiled into that
// assembly: the members the wrapper calls on the 200-byte object. The wrapper declares no open,
// read or write, so no file is ever open in it: the object holds a null format pointer (offset 0),
// a null mmio handle (offset 8) and a data size of 0 (offset 16).
internal partial class Module1
{
	private const int E_FAIL = unchecked((int)0x80004005);

	/// <summary>The constructor: no file open.</summary>
	internal static unsafe CWaveFile* WaveFileConstruct(CWaveFile* t)
	{
		for (int i = 0; i < sizeof(CWaveFile); i++)
			((byte*)t)[i] = 0;
		return t;
	}

	/// <summary>The destructor: closes the file.</summary>
	internal static unsafe void WaveFileDestruct(CWaveFile* t)
	{
		WaveFileClose(t);
	}

	/// <summary>GetSize: bytes of wave data in the open file.</summary>
	internal static unsafe uint WaveFileGetSize(CWaveFile* t)
	{
		return *(uint*)((byte*)t + 16);
	}

	/// <summary>ResetFile: back to the start of the data; fails when no file is open.</summary>
	internal static unsafe int WaveFileResetFile(CWaveFile* t)
	{
		return *(HMMIO__**)((byte*)t + 8) == null ? E_FAIL : 0;
	}

	/// <summary>Close: the file is closed and its size forgotten.</summary>
	internal static unsafe int WaveFileClose(CWaveFile* t)
	{
		*(HMMIO__**)((byte*)t + 8) = null;
		*(uint*)((byte*)t + 16) = 0;
		return 0;
	}
}
