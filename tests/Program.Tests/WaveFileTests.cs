/*
 * Checks that a WaveFormat template fills in the PCM fields and reads back as that template only
 * while the fields still match it. It also checks that a WaveFile with no file open reports size
 * zero, rejects a reset with the expected message, and accepts Close and repeated Dispose.
 */
using System;
using SYS.WaveFile;
using Xunit;

public class WaveFileTests
{
    [Fact]
    public void TemplatesSetAndNameTheFormat()
    {
        var format = new WaveFormat { WaveTemplate = WaveFormatTemplates.PCM_22050Hz_16bit_mono };
        Assert.Equal(1, format.wFormatTag);
        Assert.Equal(22050, format.nSamplesPerSec);
        Assert.Equal(2, format.nBlockAlign);
        // 22050 samples per second times a 2-byte block gives 44100.
        Assert.Equal(44100, format.nAvgBytesPerSec);
        Assert.Equal(WaveFormatTemplates.PCM_22050Hz_16bit_mono, format.WaveTemplate);

        // Choosing Unknown keeps the current field values.
        format.WaveTemplate = WaveFormatTemplates.Unknown;
        Assert.Equal(22050, format.nSamplesPerSec);
        format.nChannels = 2;
        Assert.Equal(WaveFormatTemplates.Unknown, format.WaveTemplate);
        format.WaveTemplate = WaveFormatTemplates.PCM_8000Hz_16bit_mono;
        // 8000 Hz times 2 bytes per block gives 16000.
        Assert.Equal(16000, format.nAvgBytesPerSec);
        format.wFormatTag = 3;
        Assert.Equal(WaveFormatTemplates.Unknown, format.WaveTemplate);
    }

    [Fact]
    public void AWaveFileWithNoFileOpenHasNothingToReset()
    {
        var file = new WaveFile();
        Assert.Equal(0u, file.GetSize());
        Assert.Equal("Ошибка работы с файлом.", Assert.Throws<Exception>(() => file.ResetFile()).Message);
        file.Close();
        file.Dispose();
        file.Dispose();
    }
}
