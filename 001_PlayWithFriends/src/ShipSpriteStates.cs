/*
 * Enumerates the display and damage states a ship sprite can be in.
 */
namespace PlayWithFriends
{
	public enum ShipSpriteStates
	{
		visible,
		hit,
		exploding,
		invisible
	}
}
