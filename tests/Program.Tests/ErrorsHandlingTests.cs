/*
 * Checks that Errors.LogAndShow writes an error-level log entry of the module's text and the
 * details and shows the FormError dialog, while Errors.Show only shows it, with an unknown tag as
 * its own title. ShowAndClose reads and closes the modal dialog from a WinForms timer.
 */
using System.Linq;
using System.Windows.Forms;
using ErrorsHandling;
using log4net.Appender;
using Xunit;

public class ErrorsHandlingTests
{
    [Fact]
    public void LogAndShowLogsTheErrorAndShowsItsDialogWithDetails()
    {
        var memory = new MemoryAppender();
        var logger = (log4net.Repository.Hierarchy.Logger)LogLib.Logger.GetLogger().Logger;
        // An unconfigured log4net hierarchy treats every level as disabled, so it is marked
        // configured for the memory appender to receive events.
        logger.Hierarchy.Configured = true;
        logger.AddAppender(memory);
        try
        {
            var shown = ShowAndClose(() => Errors.LogAndShow(Errors.Modules.ModulesPlayer, "нет файла"));
            Assert.Equal(new[] { "Ошибка", "Ошибка плеера", "нет файла" }, shown);
            Assert.Contains(memory.GetEvents(), e => e.RenderedMessage == "Ошибка плеера : нет файла" && e.Level == log4net.Core.Level.Error);

            shown = ShowAndClose(() => Errors.Show("UnknownErrorTag", "подробности"));
            Assert.Equal(new[] { "Ошибка", "UnknownErrorTag", "подробности" }, shown);
            Assert.DoesNotContain(memory.GetEvents(), e => e.RenderedMessage.Contains("UnknownErrorTag"));
        }
        finally
        {
            logger.RemoveAppender(memory);
        }
    }

    /// <summary>Runs show, and from its modal loop reads the dialog's caption, text and details, then presses its button.</summary>
    private static string[] ShowAndClose(System.Action show)
    {
        string[] texts = null;
        var timer = new Timer { Interval = 200 };
        timer.Tick += delegate
        {
            // Ticks keep polling until the dialog exists; the timer stops before the click so it
            // does not handle a second dialog.
            var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "FormError");
            if (dialog == null)
                return;
            timer.Stop();
            // Controls[3] holds the module's text and Controls[1] the details; the indices follow
            // the form's control order.
            texts = new[] { dialog.Text, dialog.Controls[3].Text, dialog.Controls[1].Text };
            ((IButtonControl)dialog.AcceptButton).PerformClick();
        };
        timer.Start();
        show();
        timer.Dispose();
        // texts stays null if no dialog appeared.
        return texts;
    }
}
