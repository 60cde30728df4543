/*
 * Code-behind for a WPF window whose content is defined in XAML; the constructor only builds it
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TranscrAddin.Windows
{
    /// <summary>
    /// Interaction logic for SpeechTextRecognizeChooseChannelWindow.xaml
    /// </summary>
    public partial class SpeechTextRecognizeChooseChannelWindow : Window
    {
        public SpeechTextRecognizeChooseChannelWindow()
        {
            InitializeComponent();
        }
    }
}
