/*
 * Rescales values between the NoiseReductionGainMin and NoiseReductionGainMax settings to and from
 * 0–100, reading both bounds at construction.
 */
using PlayerTranscoder.Properties;

namespace PlayerTranscoder.Converters
{
    public class NoiseReductionGainConverter : CommonRescaleConverter
    {
        public NoiseReductionGainConverter()
            : base(Settings.Default.NoiseReductionGainMin, Settings.Default.NoiseReductionGainMax)
        { }
    }
}
