/*
 * Lists the states an alien can be in; only visible aliens can be hit.
 */
namespace PlayWithFriends
{
	public enum AlienSpriteStates
	{
		exploding,
		hit,
		visible,
		invisible

	}
}
