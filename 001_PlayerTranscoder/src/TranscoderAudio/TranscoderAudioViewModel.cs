/*
 * Builds the audio filter chain for playback from three channel filter creators (resampling, AGC
 * and noise reduction), all registered with the shared FilterBuilder at construction. Enabling AGC
 * or noise reduction adds that creator's key as a channel filter parameter and may also add the
 * resample key. Every change ends in ApplyFilter, so the rebuilt chain replaces the running one.
 * Level and gain setters change a creator's value and reapply without touching which filters are
 * enabled.
 */
using PlayerTranscoder.TranscoderAudio.AudioFilters;
using PlayerViewModel.Moduls;
using PlayerViewModel.Moduls.FFMpegFilterBuilder;
using PlayerViewModel.Utils;
using System.Windows.Input;

namespace PlayerTranscoder.TranscoderAudio
{
    public class TranscoderAudioViewModel
        : BaseAudioModule
    {
        /// <summary>
        /// Both flags start as false, so neither filter is active until a handler enables it.
        /// </summary>
        private bool? _isAgc = false;
        private bool? _isNoiseReduction = false;

        internal ResampleFilterCreator ResampleFilterCreator;
        internal AgcBoolFilterCreator AgcBoolFilterCreator;
        internal NoiseReductionBoolFilterCreator NoiseReductionBoolFilterCreator;

        public TranscoderAudioViewModel()
        {
            // The key "resample44100" must match the literal the handlers pass to
            // AddChannelFilterParameter, or enabling resampling finds no creator.
            ResampleFilterCreator = new ResampleFilterCreator
            {
                SampleRate = 44100,
                ResampleFilterKey = "resample44100"
            };

            FilterBuilder.AddChannelFilter(ResampleFilterCreator);

            AgcBoolFilterCreator = new AgcBoolFilterCreator
            {
                BaseLevel = PlayerTranscoder.Properties.Settings.Default.AgcLevel
            };

            FilterBuilder.AddChannelFilter(AgcBoolFilterCreator);

            NoiseReductionBoolFilterCreator = new NoiseReductionBoolFilterCreator
            {
                GainMax = (int)PlayerTranscoder.Properties.Settings.Default.NoiseReductionGain
            };

            FilterBuilder.AddChannelFilter(NoiseReductionBoolFilterCreator);
        }

        protected override void InitCommands()
        {
            AgcCommand = new UiDelegateValueCommand<bool?>(AgcHandler);
            NoiseReductionCommand = new UiDelegateValueCommand<bool?>(NoiseReductionHandler);
        }

        public ICommand AgcCommand { get; protected set; }
        public ICommand NoiseReductionCommand { get; protected set; }

        /// <summary>
        /// The setter goes through the handler so the filter chain is rebuilt, then raises the
        /// change; AgcCommand calls the handler directly and raises no property change.
        /// </summary>
        public bool? IsAgc
        {
            get { return _isAgc; }
            set
            {
                AgcHandler(value);
                OnPropertyChanged("IsAgc");
            }
        }

        protected virtual void AgcHandler(bool? value)
        {
            _isAgc = value;
            if (value == true)
            {
                // Resampling is requested only for rates above 44100: a 48000 Hz stream gets the
                // resample key, while a 44100 Hz or 22050 Hz stream does not.
                if (AudioStreamDescription.SampleRate > 44100)
                {
                    //Enable resampling
                    FilterBuilder.AddChannelFilterParameter("resample44100");
                }

                FilterBuilder.AddChannelFilterParameter(AgcBoolFilterCreator.AgcBoolFilterKey);
            }
            else
            {
                FilterBuilder.RemoveChannelFilterParameter(AgcBoolFilterCreator.AgcBoolFilterKey);
            }

            ApplyFilter();
        }

        public bool? IsNoiseReduction
        {
            get { return _isNoiseReduction; }
            set
            {
                NoiseReductionHandler(value);
                OnPropertyChanged("IsNoiseReduction");
            }
        }

        /// <summary>
        /// Works the same way as AgcHandler, but for the noise-reduction key.
        /// </summary>
        protected virtual void NoiseReductionHandler(bool? value)
        {
            _isNoiseReduction = value;
            if (value == true)
            {
                if (AudioStreamDescription.SampleRate > 44100)
                {
                    //Enable resampling
                    FilterBuilder.AddChannelFilterParameter("resample44100");
                }

                FilterBuilder.AddChannelFilterParameter(NoiseReductionBoolFilterCreator.NoiseReductionBoolFilterKey);
            }
            else
            {
                FilterBuilder.RemoveChannelFilterParameter(NoiseReductionBoolFilterCreator.NoiseReductionBoolFilterKey);
            }

            ApplyFilter();
        }

        /// <summary>
        /// Updates the gain on the creator and reapplies. The filter's enabled state is left
        /// unchanged, so the new gain only has an effect while noise reduction is on.
        /// </summary>
        public void SetNoiseReductionGain(int _value)
        {
            NoiseReductionBoolFilterCreator.GainMax = _value;

            ApplyFilter();
        }

        /// <summary>
        /// Updates the AGC base level and reapplies, with the same rule as the gain setter.
        /// </summary>
        public void SetAgcLevel(double _value)
        {
            AgcBoolFilterCreator.BaseLevel = _value;

            ApplyFilter();
        }
    }
}
