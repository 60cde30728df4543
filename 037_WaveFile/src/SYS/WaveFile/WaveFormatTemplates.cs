namespace SYS.WaveFile;

/// <summary>
/// The wave formats that WaveFormat.WaveTemplate names.
/// </summary>
public enum WaveFormatTemplates
{
	Unknown,
	PCM_8000Hz_16bit_mono,
	PCM_22050Hz_16bit_mono
}
