/*
 * Writes a short stereo WAV with OutSoundFile and reads it back with InSoundFile, checking the
 * header values, frame-based reads and seeking, plus the error for a non-sound file.
 */
using System;
using System.IO;
using WaveFileLibWrap;
using Xunit;

public class WaveFileLibWrapTests
{
    [Fact]
    public void ReadsBackWhatOutSoundFileWrote()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
        // Two channels of 8000 frames at 8000 Hz make one second, held as 16000 interleaved
        // values.
        var samples = new short[2 * 8000];
        for (int i = 0; i < samples.Length; i++)
            samples[i] = (short)(i * 7 - 30000);
        using (var writer = new OutSoundFile(path, 8000, 2))
        {
            writer.Write(samples);
        }

        using (var file = new InSoundFile(path))
        {
            Assert.Equal(2, file.ChannelCount);
            Assert.Equal(8000, file.SampleRate);
            // SampleCount counts frames per channel, 8000, not the 16000 values.
            Assert.Equal(8000, file.SampleCount);

            var buf = new short[samples.Length];
            // The count is in frames, so 8000 frames fill all 16000 elements.
            Assert.Equal(8000, file.ReadData(buf, 8000));
            Assert.Equal(samples, buf);
            Assert.Equal(0, file.ReadData(buf, 10));

            // 0.5 s is frame 4000; a read into per-channel index 1 lands at element 2.
            Assert.Equal(0.5, file.SetPosition(0.5));
            Assert.Equal(2, file.ReadData(buf, 2, 1));
            Assert.Equal(samples[8000], buf[2]);
            Assert.Equal(samples[8003], buf[5]);
            // A position past the end stops at 1.0, the file's length in seconds.
            Assert.Equal(1.0, file.SetPosition(5.0));
        }
        File.Delete(path);
    }

    [Fact]
    public void AFileThatIsNotSoundIsNotSupported()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "не звук");
        Assert.Throws<NotSupportedException>(() => new InSoundFile(path));
        File.Delete(path);
    }
}
