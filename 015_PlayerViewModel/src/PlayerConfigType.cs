/*
 * Selects whether the player handles audio, video or both.
 */
namespace PlayerViewModel
{
    public enum PlayerConfigType
    {
        Audio,
        Video,
        AudoVideo
    }
}
