/*
 * Immutable playback interval made of a start position and a duration.
 */
namespace PlayerViewModel.Utils
{
    public class PlayInterval
    {
        public double StartPosition { get; private set; }
        public double Duration { get; private set; }

        public PlayInterval(double position, double duration)
        {
            StartPosition = position;
            Duration = duration;
        }
    }
}
