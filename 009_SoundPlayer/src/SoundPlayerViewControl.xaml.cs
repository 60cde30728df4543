using System.Windows.Controls;

namespace SoundPlayer
{
    /// <summary>
    /// The player window's content: the waveform with its time line over the play bar, bound to
    /// the Player of the SoundPlayerViewModel set as DataContext.
    /// </summary>
    public partial class SoundPlayerViewControl : UserControl
    {
        public SoundPlayerViewControl()
        {
            InitializeComponent();
        }
    }
}
