/*
 * Writes an MWaveFormatEx with a BinaryWriter and reads it back from the same MemoryStream, then
 * compares equality, the extra bytes and the text form. It also checks that MWaveInfo text parses
 * back.
 */
using System.IO;
using WaveFormatEx;
using Xunit;

public class WaveFormatExTests
{
    [Fact]
    public void ReadsBackTheFormatItWrote()
    {
        var format = new MWaveFormatEx { wFormatTag = 0x31, nChannels = 1, nSamplesPerSec = 8000, nAvgBytesPerSec = 1625, nBlockAlign = 65, wBitsPerSample = 0, extra_info = new byte[] { 64, 1 } };
        var stream = new MemoryStream();
        format.Serialize(new BinaryWriter(stream));
        // Rewinding lets the reader start at the first written byte.
        stream.Position = 0;
        var back = new MWaveFormatEx();
        back.Deserialize(new BinaryReader(stream));

        Assert.True(back == format);
        Assert.Equal(new byte[] { 64, 1 }, back.extra_info);
        Assert.Equal("GSM 6.10, 1 channels, 8000 kHz.", back.ToString());
        // Changing one extra byte makes the formats unequal.
        back.extra_info[1] = 2;
        Assert.True(back != format);

        Assert.True(MWaveInfo.TryParse(new MWaveInfo("PCM", 1, 16000, 2).ToString(), out var info));
        Assert.Equal(16000, info.Samplerate);
        // This string does not parse.
        Assert.False(MWaveInfo.TryParse("a|b", out info));
    }
}
