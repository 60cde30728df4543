using System;
using System.IO;
using System.Threading;
using NAudio.Wave;
using SoundPlayer;

namespace Examples
{
    /// <summary>
    /// SoundPlayer: the player as the Word add-in drives it (positions in milliseconds): opens a
    /// file (or a generated one), plays a second, rings the last part and stops. Opening passes
    /// through WPF's PresentationCore, which Mono lacks, so under Mono it ends with that error.
    /// </summary>
    public static class SoundPlayerExample
    {
        public static void Run(string[] args)
        {
            string path = args.Length > 0 ? args[0] : WriteTone(Path.Combine(Path.GetTempPath(), "soundplayer-example.wav"));
            var player = new SoundPlayerViewModel(PlayerType.Transcriber);
            player.FileOpened += name => Console.WriteLine("opened " + name);
            player.PlayerPlaying += () => Console.WriteLine("playing");
            player.PlayerPausing += () => Console.WriteLine("paused");
            player.PlayerStopping += () => Console.WriteLine("stopped");
            try
            {
                if (!player.OpenFile(path))
                {
                    Console.WriteLine("not opened: " + player.LastError);
                    return;
                }
                Console.WriteLine("length {0} ms, ring {1} ms", player.Length, player.RingLength);
                player.Play();
                Thread.Sleep(1000);
                player.IsRingMode = true;
                Console.WriteLine("ring {0}..{1} ms", player.SelectPosition, player.SelectPosition + player.SelectLength);
                player.Stop();
            }
            catch (TypeLoadException e)
            {
                Console.WriteLine("needs WPF: " + e.Message);
            }
            finally
            {
                player.Dispose();
                // the shared worker pool the first player started: its threads would keep the
                // process alive
                PlayerTranscoder.UiThreadPool.Dispose();
            }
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
