/*
 * Holds the fields of a WAVEFORMATEX header, and WaveTemplate maps between those fields and two
 * mono 16-bit PCM presets.
 */
namespace SYS.WaveFile;

public class WaveFormat
{
	public short wFormatTag;

	public short nChannels;

	public int nSamplesPerSec;

	public int nAvgBytesPerSec;

	public short nBlockAlign;

	public short wBitsPerSample;

	public short cbSize;

	public WaveFormatTemplates WaveTemplate
	{
		get
		{
			// Only format tag 1 (PCM) can match a preset, and only rate, bit depth and channel
			// count are compared.
			if (wFormatTag != 1)
			{
				return WaveFormatTemplates.Unknown;
			}
			int num = nSamplesPerSec;
			if (num == 8000 && wBitsPerSample == 16 && nChannels == 1)
			{
				return WaveFormatTemplates.PCM_8000Hz_16bit_mono;
			}
			if (num == 22050 && wBitsPerSample == 16 && nChannels == 1)
			{
				return WaveFormatTemplates.PCM_22050Hz_16bit_mono;
			}
			return WaveFormatTemplates.Unknown;
		}
		set
		{
			// Setting Unknown leaves every field unchanged.
			if (value != WaveFormatTemplates.Unknown)
			{
				cbSize = 0;
				wFormatTag = 1;
				switch (value)
				{
				case WaveFormatTemplates.PCM_8000Hz_16bit_mono:
					nSamplesPerSec = 8000;
					wBitsPerSample = 16;
					nChannels = 1;
					break;
				case WaveFormatTemplates.PCM_22050Hz_16bit_mono:
					nSamplesPerSec = 22050;
					wBitsPerSample = 16;
					nChannels = 1;
					break;
				}
				// For 22050 Hz 16-bit mono, block align is 1 * 16 / 8 = 2 bytes and the average
				// rate is 22050 * 2 = 44100 bytes per second.
				short num = (short)(nChannels * wBitsPerSample / 8);
				nBlockAlign = num;
				nAvgBytesPerSec = nSamplesPerSec * num;
			}
		}
	}
}
