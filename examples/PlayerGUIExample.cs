/*
 * Writes a 2 s stereo tone unless a path is given, points the profile Config at a temp file and
 * hosts a UCPlayer on a form. In Shown it creates a PlayerWrapper, selects it in the control,
 * hooks the player's events and opens the file. End of file closes the form; on closing, the code
 * prints the player state, calls the wrapper's OnClosing, saves Config and disposes the wrapper.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PlayerGUI;
using UserProfile;
using WaveFileLibWrap;

namespace Examples
{
    /// <summary>PlayerGUI: the player control in a window; a PlayerWrapper on the default device opens a WAV (a generated 2 s tone when none is given) and plays it to the end, printing the player's events; closing saves the player settings to the profile.</summary>
    public static class PlayerGUIExample
    {
        public static void Run(string[] args)
        {
            var path = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "playergui-example.wav");
            if (args.Length == 0)
            {
                // 2 seconds × 2 channels × 8000 Hz of interleaved shorts, with both values of a
                // frame set equal.
                var tone = new short[2 * 2 * 8000];
                for (int i = 0; i < tone.Length; i += 2)
                    tone[i] = tone[i + 1] = (short)(20000 * Math.Sin(2 * Math.PI * 330 * i / 16000));
                using (var writer = new OutSoundFile(path, 8000, 2))
                    writer.Write(tone);
            }
            // Config points at the temp file before the player exists, so Config.Instance.Save at
            // close writes there.
            Config.SetConfigPathForTranscriber(Path.Combine(Path.GetTempPath(), "playergui-example", "config.xml"));
            using (var form = new Form { Text = "PlayerGUI", ClientSize = new Size(760, 300) })
            using (var ucPlayer = new UCPlayer { Dock = DockStyle.Fill })
            {
                form.Controls.Add(ucPlayer);
                PlayerWrapper wrapper = null;
                form.Shown += (s, e) =>
                {
                    wrapper = new PlayerWrapper(ucPlayer, -1, null);
                    ucPlayer.PlayerWrapperSelected = wrapper;
                    var player = wrapper.Player;
                    player.OnOpenFile += files => Console.WriteLine("open: " + string.Join(", ", files));
                    player.OnSetFileSize += ms => Console.WriteLine("file size: {0} ms", ms);
                    player.OnPlay += pos => Console.WriteLine("play at {0} ms", pos);
                    player.OnStop += pos => Console.WriteLine("stop at {0} ms", pos);
                    player.OnPositionChange += pos => Console.WriteLine("position {0} ms", pos);
                    player.OnLevelChanged += (left, right) => Console.WriteLine("  level {0} / {1} dB", left, right);
                    player.OnEndOfFile += () =>
                    {
                        Console.WriteLine("end of file");
                        // BeginInvoke posts the close to the form's message loop rather than
                        // closing inside the player's event.
                        form.BeginInvoke(new Action(form.Close));
                    };
                    // A failed open closes the form at once, and FormClosing still runs with the
                    // wrapper assigned.
                    if (!wrapper.OpenFile(path, true))
                        form.Close();
                };
                form.FormClosing += (s, e) =>
                {
                    Console.WriteLine("player state: {0} of {1} ms, balance {2}, ring {3} ms", wrapper.Player.CurrentPos, wrapper.Player.MaxPos, wrapper.Player.Balance, wrapper.Player.RingSize);
                    // OnClosing runs before Config.Instance.Save, so what it stores in the profile
                    // is saved; disposal comes last.
                    wrapper.OnClosing();
                    Config.Instance.Save();
                    wrapper.Dispose();
                };
                Application.Run(form);
            }
        }
    }
}
