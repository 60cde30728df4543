using System;
using System.IO;
using System.Windows.Forms;
using HotKeysControl;

namespace Examples
{
    /// <summary>
    /// HotKeysControl: saves the player's hot keys as XML and loads them back as the add-in's
    /// options do, then opens HotKeysForm on them as the options dialog does: the example presses
    /// keys in its boxes (one taken by another action, one a modifier alone), presses OK and prints
    /// the keys that come back. Needs an X display (Xvfb).
    /// </summary>
    public static class HotKeysControlExample
    {
        public static void Run(string[] args)
        {
            var file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "hotkeys-example.xml");
            var keys = new HotKeys { PlayPause = Keys.Control | Keys.P, Stop = Keys.Control | Keys.S, RewindBackward = Keys.Control | Keys.Left,
                RewindForward = Keys.Control | Keys.Right, GotoText = Keys.F4, Ring = Keys.Control | Keys.R };
            if (args.Length == 0)
                HotKeysOptions.Serialize(file, keys);
            keys = HotKeysOptions.Deserialize(file);
            if (File.Exists(file))
                Console.WriteLine(File.ReadAllText(file));

            using (var dialog = new HotKeysForm())
            {
                dialog.HotKeys = keys;
                var timer = new Timer { Interval = 500 };
                timer.Tick += delegate
                {
                    timer.Stop();
                    Press(dialog, "textBoxPlayPause", Keys.Control | Keys.S);
                    Press(dialog, "textBoxAccelerate", Keys.ShiftKey | Keys.Shift);
                    Console.WriteLine("Shift alone: {0}", dialog.Controls.Find("textBoxAccelerate", true)[0].Text);
                    Press(dialog, "textBoxAccelerate", Keys.Control | Keys.Up);
                    foreach (var name in new[] { "PlayPause", "Stop", "Accelerate" })
                        Console.WriteLine("{0}: {1}", dialog.Controls.Find("label" + name, true)[0].Text, dialog.Controls.Find("textBox" + name, true)[0].Text);
                    ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
                };
                timer.Start();
                if (dialog.ShowDialog() == DialogResult.OK)
                    keys = dialog.HotKeys;
            }
            foreach (var property in typeof(HotKeys).GetProperties())
                if (property.PropertyType == typeof(Keys))
                    Console.WriteLine("{0} = {1}", property.Name, HotKeysOptions.ConvertToString((Keys)property.GetValue(keys, null)));
            HotKeysOptions.Serialize(file, keys);
        }

        /// <summary>A key pressed in one of the dialog's boxes.</summary>
        private static void Press(Form dialog, string box, Keys key)
        {
            var control = dialog.Controls.Find(box, true)[0];
            typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(control, new object[] { new KeyEventArgs(key) });
        }
    }
}
