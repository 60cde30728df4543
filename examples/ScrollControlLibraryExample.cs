using System;
using System.Windows.Forms;
using ScrollControlLibrary;

namespace Examples
{
    /// <summary>
    /// ScrollControlLibrary: a horizontal and a vertical ExScrollBar on a form; the example sets
    /// their range and value, clicks their buttons and sends them keys, and prints each value and
    /// where the stick stands. Needs an X display (Xvfb).
    /// </summary>
    public static class ScrollControlLibraryExample
    {
        public static void Run(string[] args)
        {
            using (var form = new Form { Text = "ExScrollBar", ClientSize = new System.Drawing.Size(260, 150) })
            {
                var horizontal = new ExScrollBar { Left = 10, Top = 10, Width = 200, Maximum = 50, LargeChange = 5 };
                var vertical = new ExScrollBar { Left = 230, Top = 10 };
                vertical.Orientation = Orientation.Vertical;
                // the turned bar starts with parts of no size: Background takes them from the turned images again
                vertical.SizeStyle = SizeStyles.Background;
                vertical.Height = 130;
                var changes = 0;
                horizontal.ValueChanged += delegate { changes++; };
                vertical.ValueChanged += delegate { changes++; };
                form.Controls.Add(horizontal);
                form.Controls.Add(vertical);
                var timer = new Timer { Interval = 500 };
                timer.Tick += delegate
                {
                    timer.Stop();
                    Console.WriteLine("horizontal {0}x{1}, vertical {2}x{3} ({4}), stick {5}x{6}", horizontal.Width, horizontal.Height,
                        vertical.Width, vertical.Height, vertical.ScrollBarStyle, vertical.panelStick.Width, vertical.panelStick.Height);
                    horizontal.Value = args.Length > 0 ? int.Parse(args[0]) : 20;
                    Print("horizontal.Value = " + horizontal.Value, horizontal);
                    horizontal.Value = 80;
                    Print("Value = 80", horizontal);
                    Click(horizontal.buttonDown);
                    Print("down button", horizontal);
                    Key(horizontal, Keys.PageUp);
                    Print("PageUp", horizontal);
                    Key(horizontal, Keys.Home);
                    Print("Home", horizontal);
                    vertical.Value = 30;
                    Print("vertical.Value = 30", vertical);
                    Click(vertical.buttonUp);
                    Print("up button", vertical);
                    Key(vertical, Keys.End);
                    Print("End", vertical);
                    Console.WriteLine("ValueChanged raised {0} times", changes);
                    form.Close();
                };
                timer.Start();
                Application.Run(form);
            }
        }

        private static void Print(string what, ExScrollBar bar)
        {
            Console.WriteLine("{0,-24} value {1} of {2}..{3}, stick at {4}", what + ":", bar.Value, bar.Minimum, bar.Maximum, bar.panelStick.Location);
        }

        /// <summary>A click on one of the bar's buttons.</summary>
        private static void Click(Control button)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>A key pressed while the bar has the focus.</summary>
        private static void Key(Control bar, Keys key)
        {
            var msg = Message.Create(bar.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
            bar.PreProcessMessage(ref msg);
        }
    }
}
