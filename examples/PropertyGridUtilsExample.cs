/*
 * Wraps a fresh UserProfile.Options in PropDispNameWrapper and prints each property the wrapper
 * exposes: its category, display name, value as text and drop-down editor type. It then shows how
 * MyPropDesc turns a bool property's values into text. Last, it opens Form1 with a categorized
 * PropertyGrid on the same wrapper, a UCTrackBar and a UCVoltageSimple. A one-shot timer prints
 * what their child controls show and closes the form, so Application.Run returns without anyone
 * touching the window.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PropertyGridUtils;

namespace Examples
{
    /// <summary>
    /// PropertyGridUtils: Form1 with a PropertyGrid showing the profile options through
    /// PropDispNameWrapper (localized names, categories and order), and the track-bar and voltage
    /// controls the drop-down editors host. Needs an X display (Xvfb).
    /// </summary>
    public static class PropertyGridUtilsExample
    {
        public static void Run(string[] args)
        {
            var wrapper = new PropDispNameWrapper(new UserProfile.Options());
            // Trim strips zero-width spaces only from the ends of each category name, so just its
            // visible text is printed. The ?. leaves the editor column empty for properties that
            // have no UITypeEditor.
            foreach (PropertyDescriptor desc in wrapper.GetProperties())
                Console.WriteLine("[{0}] {1} = {2} (editor {3})", desc.Category.Trim('\u200B'), desc.DisplayName,
                    desc.Converter.ConvertToString(desc.GetValue(wrapper)), desc.GetEditor(typeof(System.Drawing.Design.UITypeEditor))?.GetType().Name);
            // MyPropDesc wraps the plain reflection descriptor of UseTranscriberWord. Its
            // Converter is then asked for the text of true and of false.
            var bools = new MyPropDesc(TypeDescriptor.GetProperties(typeof(UserProfile.Options))["UseTranscriberWord"]);
            Console.WriteLine("{0}: {1} / {2}", bools.DisplayName, bools.Converter.ConvertToString(true), bools.Converter.ConvertToString(false));

            using (var form = new Form1())
            {
                var grid = new PropertyGrid { Dock = DockStyle.Right, Width = 420, PropertySort = PropertySort.Categorized, SelectedObject = wrapper };
                var trackBar = new UCTrackBar { Minimum = 5, Maximum = 100, Units = "тыс.", Top = 8, Left = 8 };
                // Value is set after the initializer has set Minimum and Maximum, so 20 falls
                // inside the range 5..100.
                trackBar.Value = 20;
                var voltage = new UCVoltageSimple { Voltage = new MyVoltage { Voltage = 12345 }, Top = 64, Left = 8 };
                form.Width = 760;
                form.Controls.Add(grid);
                form.Controls.Add(trackBar);
                form.Controls.Add(voltage);
                // This is the Windows Forms timer, so Tick runs on the UI thread inside the loop
                // Application.Run starts.
                var timer = new Timer { Interval = 1500 };
                timer.Tick += delegate
                {
                    // Stopping first makes the handler run once, 1.5 s after the form starts.
                    timer.Stop();
                    Console.WriteLine("track bar: " + string.Join(" | ", Array.ConvertAll(new Control[] { trackBar.Controls[0], trackBar.Controls[1] }, c => c.GetType().Name + " " + c.Text)));
                    // The voltage control's children are read in index order 2, 1, 0.
                    Console.WriteLine("voltage: " + string.Join(" ", Array.ConvertAll(new Control[] { voltage.Controls[2], voltage.Controls[1], voltage.Controls[0] }, c => c.Text)));
                    Console.WriteLine("grid shows: " + grid.SelectedGridItem?.Label);
                    form.Close();
                };
                timer.Start();
                // Blocks until form.Close in the timer handler ends the message loop.
                Application.Run(form);
            }
        }
    }
}
