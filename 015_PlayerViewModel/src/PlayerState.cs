/*
 * Lifecycle states of the player, from none through playing to stopped.
 */
namespace PlayerViewModel
{
	public enum PlayerState
	{
		None,
		Ready,
		Playing,
		Paused,
		Stopped
	}
}
