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
    /// reader, sets a speed (an atempo filter) and plays it through its own PlayHandler on the
    /// sound card (NAudio over winmm's stand-in); prints the filter, then the media seconds played
    /// and the seconds that took.
    /// </summary>
    public static class PlayerViewModelExample
    {
        private class AudioModule : BaseAudioModule
        {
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
            // the module plays on the sound card (the stand-in, stubs/WinMM) until the position stops
            double position = -1;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            TimeSpan moved = TimeSpan.Zero;
            module.PositionChanged += p => { if (p != position) { position = p; moved = clock.Elapsed; } };
            module.PlayHandler(cancel.Token);
            while (clock.Elapsed - moved < TimeSpan.FromSeconds(1))
                Thread.Sleep(50);
            cancel.Cancel();
            Console.WriteLine("speed {0}: {1:F2} s of media played in {2:F1} s", speed, position, moved.TotalSeconds);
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
