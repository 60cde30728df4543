/*
 * Lists two presentation modes for the player: Common and User.
 */
namespace PlayerTranscoder.OscillogramModule
{
    public enum PlayerPresentationMode
    {
        Common,
        User
    }
}
