/*
 * Scrolls a background image behind sprites and redraws only the parts the sprites covered. A
 * working copy of the background is drawn on, and the bitmap passed in is kept as the clean
 * source. Each UpdateGame erases every sprite's last rectangle from the clean source. It then
 * updates each sprite, advances the scroll offsets, and redraws the sprites at their new places.
 * Paint shows only the window at SourceRectangle.
 */
using System.Collections;
using System.Drawing;

namespace PlayWithFriends
{
	public class PlayField
	{
		public Rectangle SourceRectangle;
		public Rectangle DestRectangle;
		public float Xspeed=0;
		public float Yspeed=-1;
		private float xOffsetFloat;
		private float yOffsetFloat;
		public ArrayList GameSpriteLists = new ArrayList();
		private Bitmap cleanBackgroundBitmap;

		public int XOffset
		{
			get{return (int)xOffsetFloat;}
			set{xOffsetFloat = value;}
		}
		public int YOffset
		{
			get{return (int)yOffsetFloat;}
			set{yOffsetFloat = value;}
		}

		private Bitmap backgroundBitmap;
		public Bitmap BackgroundBitmap
		{
			get{return backgroundBitmap;}
			set
			{
				backgroundBitmap = value;
			}
		}

		public void Clear()
		{
			using (Graphics g = Graphics.FromImage(backgroundBitmap))
			{
				g.DrawImage(cleanBackgroundBitmap,0,0);
			}
		}

		/// <summary>
		/// Erasing must come before s.Update(), because SpriteRectangle still holds where each
		/// sprite was drawn last frame.
		/// </summary>
		public void UpdateGame()
		{
			using(Graphics g = Graphics.FromImage(backgroundBitmap))
			{
				foreach(ArrayList sl in GameSpriteLists)
				{
					foreach(BaseSprite s in sl)
					{
						ReplaceBackground(g, s.SpriteRectangle);
					}
				}
				foreach(ArrayList sl in GameSpriteLists)
				{
					foreach(BaseSprite s in sl)
					{
						s.Update();
					}
				}
				xOffsetFloat += Xspeed;
				yOffsetFloat += Yspeed;
				// With a 1000-pixel background and a 300-pixel view, YOffset starts at 700. It
				// falls by 1 each frame, and on reaching 0 it jumps back to 700.
				if(yOffsetFloat<=0)
				{
					YOffset = BackgroundBitmap.Height-DestRectangle.Height;
				}
				SourceRectangle.X = XOffset;
				SourceRectangle.Y = YOffset;
				foreach(ArrayList sl in GameSpriteLists)
				{
					foreach(BaseSprite s in sl)
					{
						// Sprite X and Y are relative to the view, so adding the offset places
						// them in background-bitmap coordinates. These are the same coordinates
						// SourceRectangle reads.
						s.SpriteRectangle.X = s.X + XOffset;
						s.SpriteRectangle.Y = s.Y + YOffset;
						s.Draw(g);
					}
				}
			}
		}

		public void ReplaceBackground(Graphics g, Rectangle rect)
		{
			g.DrawImage(cleanBackgroundBitmap, rect, rect, GraphicsUnit.Pixel);
		}

		public PlayField(Bitmap inBackgroundBitmap, Rectangle inBoundingRectangle)
		{
			BackgroundBitmap = new Bitmap(inBackgroundBitmap);
			SourceRectangle = inBoundingRectangle;
			DestRectangle = inBoundingRectangle;
			cleanBackgroundBitmap = inBackgroundBitmap;
			XOffset=0;
			YOffset = BackgroundBitmap.Height-DestRectangle.Height;
		}

		public void Paint(Graphics g)
		{
			g.DrawImage(backgroundBitmap, DestRectangle, SourceRectangle, GraphicsUnit.Pixel);
		}
	}
}
