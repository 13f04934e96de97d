/*
 * States of a missile; a hit that does not kill resets it to loaded.
 */
namespace PlayWithFriends
{
	public enum MissileSpriteStates
	{
		loaded,
		flying
	}
}
