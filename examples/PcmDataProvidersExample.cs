/*
 * Reads one WAV through the file-backed WaveFileLibDataProvider and the memory-loaded
 * PcmInMemoryDataProvider, printing the same summary for each. A MemoryDataProvider then serves a
 * GetData call on the main thread while a second thread adds four 800-sample blocks.
 * WriteStereoWav is also used by OscillogramBuilderExample.
 */
using System;
using System.IO;
using System.Threading;
using OscillogramBuilder;
using PcmDataProviders;
using RALMEFEN.Utils;

namespace Examples
{
    /// <summary>PcmDataProviders: read a WAV through WaveFileLibDataProvider and PcmInMemoryDataProvider (a stereo WAV is written when none is given), feed a MemoryDataProvider from another thread.</summary>
    public static class PcmDataProvidersExample
    {
        public static void Run(string[] args)
        {
            var path = args.Length > 0 ? args[0] : WriteStereoWav(Path.Combine(Path.GetTempPath(), "pcmdataproviders-example.wav"), 3);
            using (var onDemand = new WaveFileLibDataProvider(path))
            {
                Print("WaveFileLibDataProvider", onDemand);
                Print("PcmInMemoryDataProvider", new PcmInMemoryDataProvider(path));
            }

            using (var memory = new MemoryDataProvider(8000))
            {
                var producer = new Thread(() =>
                {
                    for (int block = 0; block < 4; block++)
                    {
                        Thread.Sleep(100);
                        var samples = new short[800];
                        for (int i = 0; i < samples.Length; i++)
                            samples[i] = (short)(block * 1000 + i);
                        memory.AddSamples(samples);
                    }
                });
                producer.Start();
                var buf = new short[2000];
                // If all 2000 come back, they span blocks 0 and 1 plus 400 samples of block 2, so
                // the last value is 2*1000+399 = 2399.
                int read = memory.GetData(buf, 0, 2000);
                Console.WriteLine("MemoryDataProvider: waited for {0} samples fed from another thread, last {1}", read, buf[read - 1]);
                // Join lets the producer finish adding samples before the provider is disposed.
                producer.Join();
            }
        }

        /// <summary>Writes a stereo WAV through RALMEFEN's WavFileWriter: 440 Hz left, a rising 220 Hz right.</summary>
        public static string WriteStereoWav(string path, int seconds)
        {
            var writer = new WavFileWriter();
            // At 8000 Hz and two channels, each frame is 4 bytes: left at 4*i, right at 4*i+2, as
            // little-endian shorts on usual platforms.
            writer.Create(path, 8000, 2);
            var bytes = new byte[seconds * 8000 * 4];
            for (int i = 0; i < seconds * 8000; i++)
            {
                double t = i / 8000.0;
                BitConverter.GetBytes((short)(12000 * Math.Sin(2 * Math.PI * 440 * t))).CopyTo(bytes, 4 * i);
                // The right amplitude ramps from 0 toward 20000 over the file.
                BitConverter.GetBytes((short)(20000 * t / seconds * Math.Sin(2 * Math.PI * 220 * t))).CopyTo(bytes, 4 * i + 2);
            }
            writer.Write(bytes);
            writer.Close();
            return path;
        }

        static void Print(string name, IPcmDataProvider provider)
        {
            // GetData counts frames, so the buffer holds 4096 frames of interleaved channels and
            // the loop scans read*Channels values.
            var buf = new short[4096 * provider.Channels];
            var peaks = new int[provider.Channels];
            int read, total = 0;
            // Rewinding makes each call read the source from its start.
            provider.SetPosition(0);
            while ((read = provider.GetData(buf, 0, 4096)) > 0)
            {
                total += read;
                for (int i = 0; i < read * provider.Channels; i++)
                    peaks[i % provider.Channels] = Math.Max(peaks[i % provider.Channels], Math.Abs((int)buf[i]));
            }
            Console.WriteLine("{0}: {1}, {2} Hz, {3} channel(s), {4} samples per channel ({5:0.###} s); read {6}, peaks {7}",
                name, Path.GetFileName(provider.SourceName), provider.SampleRate, provider.Channels, provider.SamplesPerChannel,
                provider.Duration, total, string.Join(" / ", peaks));
        }
    }
}
