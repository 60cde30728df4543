/*
 * Extends the transcoder audio view model with one more channel filter that a command switches on
 * and off. The constructor registers the filter creator with the shared FilterBuilder. The handler
 * adds or removes the filter's key as a channel filter parameter, then calls ApplyFilter so the
 * change takes effect.
 */
using System.Windows.Input;
using PlayerTranscoder.TranscoderAudio.AudioFilters;
using PlayerViewModel.Utils;

namespace PlayerTranscoder.TranscoderAudio
{
    public class SegAudioViewModel
        : TranscoderAudioViewModel
    {
        public AHideBoolFilterCreator AHideFilter { get; private set; }

        public SegAudioViewModel()
        {
            AHideFilter = new AHideBoolFilterCreator();
            FilterBuilder.AddChannelFilter(AHideFilter);
        }

        protected override void InitCommands()
        {
            // The base call is kept so the AGC and noise-reduction commands are still created
            // alongside this one.
            base.InitCommands();

            AHideCommand = new UiDelegateValueCommand<bool?>(AHideHandler);
        }

        public ICommand AHideCommand { get; protected set; }

        /// <summary>
        /// Only true adds the key; false and null both remove it.
        /// </summary>
        protected virtual void AHideHandler(bool? value)
        {
            if (value == true)
            {
                FilterBuilder.AddChannelFilterParameter(AHideBoolFilterCreator.AHideBoolFilterKey);
            }
            else
            {
                FilterBuilder.RemoveChannelFilterParameter(AHideBoolFilterCreator.AHideBoolFilterKey);
            }

            ApplyFilter();
        }
    }
}
