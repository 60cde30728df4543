/*
 * Shows localized dialogs that let an installer user retry, cancel, or choose whether to continue,
 * plus test variants that pick an answer at random without showing anything. MessageBoxFactory
 * maps a realisedMBoxButtons value to one of four MessageBoxes subclasses. The caller passes a
 * message key together with a string dictionary such as Localization.str. Each class has its own
 * static Log, replaced on every call so it holds only the latest entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CAUtil;

namespace CAUtil.MBox
{
    public enum realisedMBoxButtons
    {
        RetryCancel,
        YesNo,
        TestRetryCancel,
        TestYesNo
    }

    public abstract class MessageBoxes
    {
        public abstract DialogResult showMessageBox(string message, Dictionary<string, string> locStrings);

        /// <summary>
        /// Random.Next(2) yields only 0 or 1, so the result is res1 or res2 and the final None is
        /// not reached.
        /// </summary>
        protected DialogResult getRandomResult(DialogResult res1, DialogResult res2)
        {
            var rand = new Random();
            int randRes = rand.Next(2);

            if (0 == randRes)
                return res1;

            if (1 == randRes)
                return res2;

            return DialogResult.None;
        }
    }

    public class RetryCancel : MessageBoxes
    {
        public static List<string> Log;

        public override DialogResult showMessageBox(string message, Dictionary<string, string> locStrings)
        {
            Log = new List<string>();
            Log.Add(System.String.Format("Show RetryCancel messageBox with message {0}", message));

            // The form is never shown; it serves only as the owner window so the dialog opens
            // above other windows.
            Form form = new Form();
            form.TopMost = true;
            form.BringToFront();

            // The dictionary must hold the message key, "can't countinue install" and "Error", or
            // indexing throws KeyNotFoundException. With English texts, "badAddress" shows "Wrong
            // SQL Server address. Installation can't be continued." with the caption "Error!".
            DialogResult result =
                MessageBox.Show(form,
                                locStrings[message] + " " + locStrings["can't countinue install"],
                                locStrings["Error"],
                                 MessageBoxButtons.RetryCancel,
                                 MessageBoxIcon.Error,
                                 MessageBoxDefaultButton.Button1);

            form.TopMost = false;

            return result;
        }
    }

    public class YesNo : MessageBoxes
    {
        public static List<string> Log;

        public override DialogResult showMessageBox(string message, Dictionary<string, string> locStrings)
        {
            Log = new List<string>();
            Log.Add(System.String.Format("Show YesNo messageBox with message {0}", message));

            Form form = new Form();
            form.TopMost = true;
            form.BringToFront();

            // Needs the message key, "proceedQuestion" and "warning". For example,
            // "badCredenitials" in English shows "Bad credenitials. Do you want to continue?" with
            // the caption "Warning".
            DialogResult result =
                MessageBox.Show(form,
                                locStrings[message] + " " + locStrings["proceedQuestion"],
                                locStrings["warning"],
                                 MessageBoxButtons.YesNo,
                                 MessageBoxIcon.Exclamation,
                                 MessageBoxDefaultButton.Button1);

            form.TopMost = false;

            return result;
        }
    }

    public static class MessageBoxFactory
    {
        public static List<string> Log;

        /// <summary>
        /// The default branch throws only for a value outside the four declared members, such as an
        /// integer cast to the enum.
        /// </summary>
        public static MessageBoxes makeMessageBox(realisedMBoxButtons buttons)
        {
            Log = new List<string>();
            Log.Add(String.Format("Class MessageBoxFactory, method makeMessageBox: Chosen box {0}", buttons.ToString()));

            switch (buttons)
            {
                case (realisedMBoxButtons.RetryCancel):
                    return new RetryCancel();
                case (realisedMBoxButtons.YesNo):
                    return new YesNo();
                case (realisedMBoxButtons.TestRetryCancel):
                    return new TestRetryCancel();
                case (realisedMBoxButtons.TestYesNo):
                    return new TestYesNo();
                default:
                    throw new Exception("Метод makeMessageBox обрабатывает не все варианты значений enum realisedMBoxButtons");
            }
        }
    }

    public class TestRetryCancel : MessageBoxes
    {
        public static List<string> Log;

        public override DialogResult showMessageBox(string message, Dictionary<string, string> locStrings)
        {
            Log = new List<string>();
            Log.Add(String.Format("Show RetryCancel messageBox with message {0}", message));

            // Never reads locStrings, so it works with any dictionary or with null, and it logs
            // the same text as the real RetryCancel box.
            return getRandomResult(DialogResult.Retry, DialogResult.Cancel);
        }
    }


    public class TestYesNo : MessageBoxes
    {
        public static List<string> Log;

        public override DialogResult showMessageBox(string message, Dictionary<string, string> locStrings)
        {
            Log = new List<string>();
            Log.Add(String.Format("Show YesNo messageBox with message {0}", message));

            return getRandomResult(DialogResult.Yes, DialogResult.No);
        }
    }
}
