/*
 * Shows standard message boxes whose text and caption are resource strings looked up by tag.
 * Captions default to the "InformationCaption" or "WarningCaption" entries, and most methods also
 * record the message in the log4net logger at Warn level. Methods with only an OK button return
 * nothing, while the OkCancel, YesNo and RetryCancel variants return the clicked DialogResult so
 * the caller can branch. Because MessageBox.Show blocks, entries written after the call appear
 * only once the user dismisses the box.
 */
using NetUIResources;
using System.Windows.Forms;
using log4net;
using LogLib;

namespace ErrorsHandling
{
    public class Warnings
    {
        private static readonly ILog Log = Logger.GetLogger();

        private Warnings()
        {
        }

        /// <summary>
        /// Shown in front of owner; unlike the parameterless overload, it writes no log entry.
        /// </summary>
        public static void ShowInformation(string messageTag, Form owner)
        {
            MessageBox.Show(owner, ResStringLoader.LoadString(messageTag), ResStringLoader.LoadString("InformationCaption"),
                             MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        public static void ShowInformation(string messageTag)
        {
            MessageBox.Show(ResStringLoader.LoadString(messageTag), ResStringLoader.LoadString("InformationCaption"), 
                             MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            // Information is logged at Warn level, formatted as "caption: message".
            Log.Warn(ResStringLoader.LoadString("InformationCaption") + ": " + ResStringLoader.LoadString(messageTag));
        }

        public static void ShowWarning(string messageTag, Form owner)
        {
            MessageBox.Show(owner, ResStringLoader.LoadString(messageTag), ResStringLoader.LoadString("WarningCaption"),
                             MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            Log.Warn(ResStringLoader.LoadString("WarningCaption") + ": " + ResStringLoader.LoadString(messageTag));
        }

        public static void ShowWarning(string messageTag)
        {
            MessageBox.Show(ResStringLoader.LoadString(messageTag), ResStringLoader.LoadString("WarningCaption"), 
                             MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            Log.Warn(ResStringLoader.LoadString("WarningCaption") + ": " + ResStringLoader.LoadString(messageTag));
        }

		/// <summary>
		/// additionalInfo is appended right after the loaded text with no separator and appears
		/// only in the box; the log gets the loaded message alone.
		/// </summary>
		public static void ShowWarningAndInfo(string messageTag, string additionalInfo)
		{
			MessageBox.Show(ResStringLoader.LoadString(messageTag) + additionalInfo, ResStringLoader.LoadString("WarningCaption"), 
							 MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			Log.Warn(ResStringLoader.LoadString(messageTag));
		}

        public static void ShowWarning(string messageTag, string captionTag)
        {
            MessageBox.Show(ResStringLoader.LoadString(messageTag), 
			               ResStringLoader.LoadString(captionTag), 
                   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            Log.Warn(ResStringLoader.LoadString(captionTag) + ": " + ResStringLoader.LoadString(messageTag));
        }

        /// <summary>
        /// Logs before showing, so the entry exists while the box is still open; returns OK or
        /// Cancel.
        /// </summary>
        public static DialogResult ShowWarningOkCancel(string messageTag, string captionTag)
        {
			Log.Warn(ResStringLoader.LoadString(captionTag) + ": " + ResStringLoader.LoadString(messageTag));
			return MessageBox.Show(ResStringLoader.LoadString(messageTag), 
			               ResStringLoader.LoadString(captionTag), 
                   MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// DefaultDesktopOnly shows the box on the active desktop; returns Yes or No.
        /// </summary>
        public static DialogResult ShowWarningYesNo(string messageTag, Form owner)
        {
            return MessageBox.Show(ResStringLoader.LoadString(messageTag), ResStringLoader.LoadString("WarningCaption"),
                                                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Returns Retry or Cancel, so the caller can repeat the failed step in a loop.
        /// </summary>
        public static DialogResult ShowWarningWithRetry(string messageTag)
		{
			Log.Warn(ResStringLoader.LoadString("WarningCaption") + ": " + ResStringLoader.LoadString(messageTag));
			return MessageBox.Show(ResStringLoader.LoadString(messageTag), ResStringLoader.LoadString("WarningCaption"),
							 MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
	}
}
