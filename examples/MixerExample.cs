using System;
using System.Linq;
using System.Windows.Forms;
using Mixer;

namespace Examples
{
    /// <summary>
    /// Mixer: a UCMixer bound to a MyMixer of three channels (or as many as given) on a form, and
    /// FormDebugMixer. The example sets levels in the model, then moves a slider and checks Solo
    /// and Mute in the rows as a user would, and prints the model after each OnApply. Needs an X
    /// display (Xvfb).
    /// </summary>
    public static class MixerExample
    {
        public static void Run(string[] args)
        {
            var mixer = new MyMixer { Count = args.Length > 0 ? int.Parse(args[0]) : 3 };
            for (var i = 0; i < mixer.Count; i++)
            {
                mixer[i].ChannelID = i;
                mixer[i].Left = mixer[i].Right = 50;
                mixer[i].Level = 20 * (i + 1);
            }
            mixer.OnApply += delegate { Print("OnApply", mixer); };
            using (var form = new Form { Text = mixer.ToString(), AutoSize = true })
            using (var debug = new FormDebugMixer())
            {
                var view = new UCMixer { Mixer = mixer };
                form.Controls.Add(view);
                var timer = new Timer { Interval = 500 };
                timer.Tick += delegate
                {
                    timer.Stop();
                    Print("shown", mixer);
                    mixer[0].Level = 90;
                    mixer[mixer.Count - 1].IsMute = true;
                    mixer.ValuesChanged();
                    var rows = view.Controls.OfType<UCChannel>().ToList();
                    Console.WriteLine("rows: " + string.Join(", ", rows.Select(r => r.Name + " " + r.Mode)));
                    var slider = (TrackBar)rows[0].Controls["trackBar1"];
                    slider.Value = 75;
                    typeof(TrackBar).GetMethod("OnScroll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(slider, new object[] { EventArgs.Empty });
                    ((CheckBox)rows[mixer.Count - 1].Controls["ultraCheckEditorSolo"]).Checked = true;
                    ((CheckBox)rows[mixer.Count - 1].Controls["ultraCheckEditorMute"]).Checked = false;
                    debug.Show();
                    Console.WriteLine("{0}: {1}", debug.Text, debug.Controls[0].GetType().Name);
                    debug.Close();
                    form.Close();
                };
                timer.Start();
                Application.Run(form);
            }
        }

        private static void Print(string what, MyMixer mixer)
        {
            Console.WriteLine(what + ": " + string.Join(" | ", Enumerable.Range(0, mixer.Count).Select(i =>
                string.Format("{0}: L{1} R{2} level {3}{4}{5}", i, mixer[i].Left, mixer[i].Right, mixer[i].Level, mixer[i].IsSolo ? " solo" : "", mixer[i].IsMute ? " mute" : ""))));
        }
    }
}
