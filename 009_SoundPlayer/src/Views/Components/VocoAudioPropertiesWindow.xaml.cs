using System.ComponentModel;

namespace SoundPlayer.Views.Components
{
    /// <summary>
    /// The opened file's path and audio properties. Like the settings window that owns it, it
    /// hides on Close and is reused; only ForceClose closes it.
    /// </summary>
    public partial class VocoAudioPropertiesWindow
    {
        private bool _forceClose;

        public VocoAudioPropertiesWindow()
        {
            InitializeComponent();
        }

        private void VocoAudioPropertiesWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (!_forceClose)
            {
                e.Cancel = true;
                Hide();
            }
        }

        public void ForceClose()
        {
            _forceClose = true;
            Close();
        }
    }
}
