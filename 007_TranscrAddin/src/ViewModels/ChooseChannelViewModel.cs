/*
 * Holds the observable list of channel choices for the channel dialog. The list starts empty.
 * LoadChannels copies the given items into a new collection that replaces Channels, so later
 * changes to the source sequence are not reflected.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.CommandWpf;

namespace TranscrAddin.ViewModels
{
    public class ChooseChannelViewModel : ViewModelBase, IChooseChannelViewModel
    {
        #region Constructors (1)

        public ChooseChannelViewModel()
        {
            Channels = new ObservableCollection<ChannelChoiceViewModel>();
        }

        public void LoadChannels(IEnumerable<ChannelChoiceViewModel> _newChannels)
        {
            Channels = new ObservableCollection<ChannelChoiceViewModel>(_newChannels);
        }

        #endregion Constructors

        #region Properties (1)
        /// <summary>
        /// Gets the collection of available channels
        /// </summary>
        public ObservableCollection<ChannelChoiceViewModel> Channels { get;  private set; }

        #endregion Properties
    }
}
