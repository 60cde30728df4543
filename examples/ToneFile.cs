using System;
using WaveFileLibWrap;

namespace Examples
{
    /// <summary>The examples' sound when none is named: tone bursts with pauses between, in a WAV.</summary>
    internal static class ToneFile
    {
        /// <summary>Channel 1 sounds 440 Hz at 0.25-0.55 s and 880 Hz at 0.9-1.3 s; a second
        /// channel sounds 660 Hz at 0.6-0.8 s and 1.4-1.6 s. 1.8 s in all.</summary>
        public static string Write(string path, int rate, int channels)
        {
            var bursts = new[] { new[] { 440, 250, 550, 880, 900, 1300 }, new[] { 660, 600, 800, 660, 1400, 1600 } };
            var samples = new short[rate * 18 / 10 * channels];
            for (int ch = 0; ch < channels; ch++)
                for (int b = 0; b < 6; b += 3)
                    for (int i = rate * bursts[ch][b + 1] / 1000; i < rate * bursts[ch][b + 2] / 1000; i++)
                        samples[i * channels + ch] = (short)(8000 * Math.Sin(2 * Math.PI * bursts[ch][b] * i / rate));
            using (var writer = new OutSoundFile(path, rate, channels))
                writer.Write(samples);
            return path;
        }
    }
}
