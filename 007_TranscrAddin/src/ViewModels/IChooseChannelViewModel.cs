/*
 * View-model contract holding the channel choices shown to the user and reloading them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using TranscrAddin.ViewModels;

namespace TranscrAddin.ViewModels {
    public interface IChooseChannelViewModel {
        /// <summary>
        /// An ObservableCollection raises CollectionChanged, so views bound to Channels update when
        /// its items change.
        /// </summary>
        ObservableCollection<ChannelChoiceViewModel> Channels { get; }

        void LoadChannels(IEnumerable<ChannelChoiceViewModel> _newChannels);
    }
}
