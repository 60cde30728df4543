using System;
using System.IO;
using WaveFileLibWrap;

namespace Examples
{
    /// <summary>WaveFileLibWrap: read a WAV file through InSoundFile (writes a 1 s tone through OutSoundFile when none is given).</summary>
    public static class WaveFileLibWrapExample
    {
        public static void Run(string[] args)
        {
            var path = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "wavefilelibwrap-example.wav");
            if (args.Length == 0)
            {
                var tone = new short[8000];
                for (int i = 0; i < tone.Length; i++)
                    tone[i] = (short)(10000 * Math.Sin(2 * Math.PI * 440 * i / 8000));
                using (var writer = new OutSoundFile(path, 8000, 1))
                    writer.Write(tone);
            }
            using (var file = new InSoundFile(path))
            {
                Console.WriteLine("{0}: {1} Hz, {2} channel(s), {3} samples per channel", path, file.SampleRate, file.ChannelCount, file.SampleCount);
                var buf = new short[4096 * file.ChannelCount];
                int read, total = 0, peak = 0;
                while ((read = file.ReadData(buf, 4096)) > 0)
                {
                    total += read;
                    for (int i = 0; i < read * file.ChannelCount; i++)
                        peak = Math.Max(peak, Math.Abs((int)buf[i]));
                }
                Console.WriteLine("read {0} samples per channel, peak {1}; seek to the middle reached {2} s", total, peak, file.SetPosition(file.SampleCount / 2.0 / file.SampleRate));
            }
        }
    }
}
