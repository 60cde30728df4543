/*
 * Plays a WAV through a player case on the default output device and prints every event the player
 * raises. With no argument it first writes a 2 s, 16 kHz mono 440 Hz tone. After the first
 * playback reaches the end or times out, it seeks to the middle, plays for 600 ms, stops and
 * closes the file.
 */
using System;
using System.IO;
using System.Threading;
using CLIWrapper;
using WaveFileLibWrap;

namespace Examples
{
    /// <summary>CLIWrapper: a player case on the default device opens a WAV (a generated 2 s tone when none is given), plays it to the end printing its events, seeks and stops.</summary>
    public static class CLIWrapperExample
    {
        public static void Run(string[] args)
        {
            var path = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "cliwrapper-example.wav");
            if (args.Length == 0)
            {
                var tone = new short[2 * 16000];
                // The amplitude ramps linearly from 0 toward 30000 over the buffer (at i = 16000
                // the envelope is 15000), so every value stays within short range.
                for (int i = 0; i < tone.Length; i++)
                    tone[i] = (short)(30000.0 * i / tone.Length * Math.Sin(2 * Math.PI * 440 * i / 16000));
                using (var writer = new OutSoundFile(path, 16000, 1))
                    writer.Write(tone);
            }
            using (var factory = new PlayerCaseFactory())
            using (var player = factory.OpenWaveOutInstance(-1, 250))
            {
                // OnEndOfFile sets this event, which lets the main thread block until playback
                // finishes.
                var end = new ManualResetEvent(false);
                player.OnOpenFile += files => Console.WriteLine("open: " + string.Join(", ", files));
                player.OnSetFileSize += ms => Console.WriteLine("file size: {0} ms", ms);
                player.OnPlay += pos => Console.WriteLine("play at {0} ms", pos);
                player.OnPause += pos => Console.WriteLine("pause at {0} ms", pos);
                player.OnStop += pos => Console.WriteLine("stop at {0} ms", pos);
                player.OnPositionChange += pos => Console.WriteLine("position {0} ms", pos);
                player.OnLevelChanged += (left, right) => Console.WriteLine("  level {0} / {1} dB", left, right);
                player.OnEndOfFile += () => { Console.WriteLine("end of file"); end.Set(); };
                player.OnCloseFile += () => Console.WriteLine("close");

                Console.WriteLine("{0} device(s), default {1}", factory.GetWaveOutDevNum(), factory.GetDefaultDevNum());
                player.OpenFile(path);
                Console.WriteLine("{0}: {1} ms, {2} Hz, {3} channel(s), {4}", path, player.MaxPos, player.FileSampleRate, player.FileChannelCount, player.FileFormat);
                player.Play();
                // The wait is at most the file length plus 5 s. MaxPos is in milliseconds, so the
                // 2000 ms tone allows 7000 ms.
                if (!end.WaitOne(player.MaxPos + 5000))
                    Console.WriteLine("no end of file");
                // Assigning CurrentPos seeks: for the generated tone that is 1000 ms, and after
                // 600 ms of play the printed position is near 1600 ms.
                player.CurrentPos = player.MaxPos / 2;
                player.Play();
                Thread.Sleep(600);
                Console.WriteLine("at {0} ms", player.CurrentPos);
                player.Stop();
                player.CloseFile();
            }
        }
    }
}
