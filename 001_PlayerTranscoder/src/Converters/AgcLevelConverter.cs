/*
 * Rescales values between the AgcLevelMin and AgcLevelMax settings to and from 0–100, reading both
 * bounds once at construction.
 */
using PlayerTranscoder.Properties;

namespace PlayerTranscoder.Converters
{
    public class AgcLevelConverter : CommonRescaleConverter
    {
        public AgcLevelConverter() : base(Settings.Default.AgcLevelMin, Settings.Default.AgcLevelMax)
        { }
    }
}
