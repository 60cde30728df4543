using System.Windows.Controls;

namespace TranscrAddin.Views
{
    /// <summary>
    /// Interaction logic for ChooseChannelView.xaml
    /// </summary>
    public partial class ChooseChannelView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML and holds no logic.
        /// </summary>
        public ChooseChannelView()
        {
            InitializeComponent();
        }
    }
}
