using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FFMpegInterop;
using NAudio.Wave;
using PlayerViewModel;
using PlayerViewModel.Moduls;

namespace Examples
{
    /// <summary>
    /// PlayerViewModel: the player's audio module opens a file (or a generated WAV) in the synced
    /// reader, sets a speed (an atempo filter) and is pulled by the sound output as NAudio would
    /// pull it; prints the filter and how long the output lasts for the media played. The sound
    /// card itself (winmm) is not there under Mono, so the module reports that and plays on.
    /// </summary>
    public static class PlayerViewModelExample
    {
        private class AudioModule : BaseAudioModule
        {
            public IPlayerWaveProvider Provider => WaveProvider;
            public string Filter => FilterBuilder.GetFilter(ChannelsCount);
        }

        public static void Run(string[] args)
        {
            string path = args.Length > 0 ? args[0] : WriteTone(Path.Combine(Path.GetTempPath(), "playerviewmodel-example.wav"));
            double speed = args.Length > 1 ? double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : 1.5;

            var reader = new FFSyncedReader();
            reader.Open(path, "", new Dictionary<string, string> { { "avioflags", "8" } });
            var stream = reader.GetStreams().First(s => s.StreamType == StreamDescription.Type.Audio);
            var module = new AudioModule();
            module.OnError += error => Console.WriteLine("audio module: " + error.Split('\n')[0]);
            module.Init(reader, stream);
            module.SetSpeed(speed);
            Console.WriteLine("{0}: {1} Hz, {2} channel(s), {3:F2} s; filter \"{4}\"", path, module.SampleRate, module.ChannelsCount, module.Duration, module.Filter);

            var cancel = new CancellationTokenSource();
            var demuxer = new Thread(() =>
            {
                while (!cancel.IsCancellationRequested)
                    Thread.Sleep(Math.Max(1, reader.Proceed()));
            }) { IsBackground = true };
            demuxer.Start();
            module.PlayHandler(cancel.Token);

            // what the sound output would do: pull 100 ms buffers until the position stops moving
            var buffer = new byte[module.Provider.WaveFormat.AverageBytesPerSecond / 10];
            double position = -1, last = -1;
            int played = 0, still = 0;
            module.Provider.PositionChanged += p => position = p;
            while (still < 20)
            {
                module.Provider.Read(buffer, 0, buffer.Length);
                still = position == last ? still + 1 : 0;
                if (still == 0)
                    played++;
                last = position;
                Thread.Sleep(20);
            }
            cancel.Cancel();
            Console.WriteLine("speed {0}: {1:F2} s of media in {2:F1} s of output", speed, last, played / 10.0);
            module.Dispose();
            reader.Dispose();
        }

        private static string WriteTone(string path)
        {
            using (var writer = new WaveFileWriter(path, new WaveFormat(8000, 16, 1)))
            {
                for (int i = 0; i < 3 * 8000; i++)
                    writer.WriteSample((float)(0.5 * Math.Sin(2 * Math.PI * 440 * i / 8000)));
            }
            return path;
        }
    }
}
