using System.Drawing;

namespace PlayWithFriends
{
	/// <summary>
	/// The base of every sprite the play field walks. X and Y are the screen position, and
	/// SpriteRectangle is where the sprite was last drawn on the background bitmap.
	/// </summary>
	public abstract class BaseSprite
	{
		public int X;
		public int Y;
		public Rectangle SpriteRectangle;
		public Rectangle BoundingRectangle;

		public abstract void Update();

		public abstract void Draw(Graphics g);

		public virtual void Reset()
		{
		}

		public BaseSprite(Rectangle inSpriteRectangle, Rectangle inBoundingRectangle)
		{
			SpriteRectangle = inSpriteRectangle;
			BoundingRectangle = inBoundingRectangle;
		}
	}
}
