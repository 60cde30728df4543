/*
 * Holds player settings as public fields with their starting values. DenoiserMode and MixerState
 * are nested here, so outside code refers to them as PlayerSettingsImage.DenoiserMode and
 * PlayerSettingsImage.MixerState.
 */
using PropertyGridUtils;

namespace UserProfile
{
    public class PlayerSettingsImage
    {
        public enum DenoiserMode
        {
            DenoiserModePhoneLine,
            DenoiserModeMicrophone,
            ManualFiltering
        }

        public int _Balance;

        /// <summary>
        /// With no initializer, this starts as the first enum member, DenoiserModePhoneLine, and
        /// _Balance starts at 0.
        /// </summary>
        public DenoiserMode _DenoiserMode;

        public int _Ring = 3;

        public MixerState _MixerState = MixerState.MixerStateStereo;

        public int _Aru = 30;

        public int _SpeechSearchThreshold = 800;

        public int _DenoiserThreshold = 20;

        public bool _VideoEnable = true;

        public int _VideoSize = 100;

        public bool _VideoAutoScaling = true;

        public bool _VideoStreamEnable = true;
        public int _VideoStreamSize = 100;
        public bool _VideoStreamAutoScaling = true;

        public bool _OscillogramShowTextLabels = true;

        public enum MixerState
        {
            MixerStateMono,
            MixerStateStereo,
            MixerStateLeft,
            MixerStateRight
        }
    }
}
