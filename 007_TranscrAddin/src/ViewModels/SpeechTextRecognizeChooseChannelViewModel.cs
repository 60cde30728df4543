/*
 * View model for a dialog where channels are picked before recognition. It wraps an
 * IChooseChannelViewModel that holds the channel list. It exposes Cancel and Recognize commands;
 * each takes the dialog window as its parameter, sets DialogResult and closes the window, and the
 * caller reads DialogResult afterwards. Recognize is enabled only while at least one channel is
 * ticked.
 */
using System.Linq;
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Controls;

namespace TranscrAddin.ViewModels
{
    public class SpeechTextRecognizeChooseChannelViewModel : ViewModelBase, ISpeechTextRecognizeChooseChannelViewModel
    {
        #region Fields

        private IChooseChannelViewModel m_chooseChannelViewModel;

        private bool m_isClosed;
        #endregion Fields

        /// <summary>Initializes a new instance of the <see cref="SpeechTextRecognizeChooseChannelViewModel"/> class.</summary>
        public SpeechTextRecognizeChooseChannelViewModel(IChooseChannelViewModel _chooseChannelViewModel)
        {
            this.ChooseChannelViewModel = _chooseChannelViewModel;

            CancelCommand = new RelayCommand<System.Windows.Window>(Cancel);
            // CanRecognize acts as the CanExecute predicate; it ignores its window parameter.
            RecognizeCommand=new RelayCommand<System.Windows.Window>(Recognize,CanRecognize);
        }


        #region Properties

        public IChooseChannelViewModel ChooseChannelViewModel
        {
            get { return m_chooseChannelViewModel; }
            private set { m_chooseChannelViewModel = value; }
        }

        /// <summary>
        ///     Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        ///     Gets the recognize command.
        /// </summary>
        public ICommand RecognizeCommand { get; private set; }

        public bool DialogResult { get; private set; }

        private void Cancel(Window _window)
        {
            // DialogResult is set before Close, so code that reacts to the window closing already
            // sees false.
            DialogResult = false;

            _window.Close();
        }

        /// <summary>Determines whether at least one channel is chosen.</summary>
        private bool CanRecognize(Window _window)
        {
            // An empty channel list gives false, so Recognize stays disabled.
            return ChooseChannelViewModel.Channels.Any(channel => channel.IsChoosed);
        }

        private void Recognize(Window _window)
        {
            // Set before Close for the same reason as in Cancel, here to true.
            DialogResult = true;

            _window.Close();
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is closed.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return m_isClosed;
            }

            set
            {
                // MvvmLight's Set raises PropertyChanged only when the value actually changes.
                Set(() => IsClosed, ref m_isClosed, value);
            }
        }

        #endregion
    }
}
