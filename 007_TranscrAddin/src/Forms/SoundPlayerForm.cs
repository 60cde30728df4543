/*
 * Hosts the WPF SoundPlayerViewControl inside the designer's ElementHost and binds it to a
 * SoundPlayerViewModel created for PlayerType.Transcriber. Key presses reaching the host are
 * passed to the form's own key handling. When the user closes the window, the close is cancelled
 * and the form is hidden, so the same form and view model can be shown again. Any other close, or
 * a close after bDefaultClosing is set, lets the form close and disposes the view model.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using SoundPlayer;
using TranscrAddin.Logic;

namespace TranscrAddin.Forms
{
    public partial class SoundPlayerForm : Form
    {
        /// <summary>
        /// Set to true before closing when the form should really close and dispose its view model
        /// instead of hiding.
        /// </summary>
        public bool bDefaultClosing;

        public SoundPlayerForm()
        {
            TranscriberLogic.Logger.Debug("PlayerForm c..tor");
            InitializeComponent();
            PlayerControl = new SoundPlayerViewControl();
            PlayerControl.Focusable = false;
            PlayerControl.SnapsToDevicePixels = false;
            PlayerControl.OverridesDefaultStyle = true;
            PlayerElementHost.Child = PlayerControl;
            PlayerElementHost.Parent = this;
            KeyPreview = true;

            PlayerViewModel = new SoundPlayerViewModel(PlayerType.Transcriber);

            PlayerControl.DataContext = PlayerViewModel;
            // Turns the host's PreviewKeyDown into a WinForms KeyEventArgs and raises the form's
            // KeyDown path with it, so form-level key handling also sees keys pressed while the
            // WPF child has focus.
            PlayerElementHost.PreviewKeyDown += (sender, args) => OnKeyDown(new KeyEventArgs(args.KeyData));

            Closing += OnClosing;
            Closed += OnClosed;

            TranscriberLogic.Logger.Debug("PlayerForm created");
        }

        internal SoundPlayerViewModel PlayerViewModel { get; set; }
        private SoundPlayerViewControl PlayerControl { get; set; }

        protected override CreateParams CreateParams
        {
            get
            {
                var result = base.CreateParams;
                return result;
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
        }

        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            var formCloseArgs = cancelEventArgs as FormClosingEventArgs;
            // Example: a click on the close box gives CloseReason.UserClosing with the flag false,
            // so the else branch cancels and hides. Application exit, or any close with
            // bDefaultClosing true, disposes the view model. Event args that are not
            // FormClosingEventArgs with the flag false are also hidden.
            if ((formCloseArgs != null && formCloseArgs.CloseReason != CloseReason.UserClosing) || bDefaultClosing)
                PlayerViewModel.Dispose();
            else
            {
                cancelEventArgs.Cancel = true;
                Hide();
            }
        }
    }
}
