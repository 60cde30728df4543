using System;
using System.Windows.Forms;
using ErrorsHandling;

namespace Examples
{
    /// <summary>
    /// ErrorsHandling: the localized error dialog of a module, with its details shown, closed by
    /// the example after a moment. Needs an X display (Xvfb).
    /// </summary>
    public static class ErrorsHandlingExample
    {
        public static void Run(string[] args)
        {
            var timer = new Timer { Interval = 1000 };
            timer.Tick += delegate
            {
                var dialog = Form.ActiveForm ?? Application.OpenForms[Application.OpenForms.Count - 1];
                if (dialog == null || dialog.GetType().Name != "FormError")
                    return;
                timer.Stop();
                Console.WriteLine("dialog: {0} | {1}", dialog.Text, dialog.Controls[3].Text);
                var details = (CheckBox)dialog.Controls[0];
                details.Checked = true;
                Console.WriteLine("details ({0}x{1}): {2}", dialog.Width, dialog.Height, dialog.Controls[1].Text);
                ((IButtonControl)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            Errors.LogAndShow(Errors.Modules.ModulesPlayer, args.Length > 0 ? args[0] : "файл example.wav не открыт");
            Console.WriteLine("dialog closed");
        }
    }
}
