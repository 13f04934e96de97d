using System.Drawing;

namespace PlayWithFriends
{
	/// <summary>
	/// A sprite sheet. Each row is one animation, and the frames of a row run left to right.
	/// </summary>
	public class AnimatedBitmap
	{
		/// <summary>
		/// The frame rule: frames are square and every row holds FramesPerRow of them, so the
		/// frame size is the sheet's width divided by FramesPerRow, and the sheet's height gives
		/// the rows. A 16 pixel ship with 3 damage rows is a 128 x 48 sheet.
		/// </summary>
		public const int FramesPerRow = 8;

		private Bitmap sheetBitmap;
		public int FrameWidth;
		public int FrameHeight;
		public int RowNo;
		private int frameNo;

		/// <summary>
		/// Comes back to 0 after the row's last frame, which the sprites take as the animation
		/// having played through once.
		/// </summary>
		public int FrameNo
		{
			get{return frameNo;}
			set
			{
				frameNo = value;
				if(frameNo >= FramesPerRow)
					frameNo = 0;
			}
		}

		/// <summary>
		/// Draws the current frame of the current row, leaving out the transparent colour.
		/// </summary>
		public void Draw(Graphics g, Rectangle destRectangle)
		{
			g.DrawImage(sheetBitmap, destRectangle, FrameNo * FrameWidth, RowNo * FrameHeight, FrameWidth, FrameHeight, GraphicsUnit.Pixel, Settings.TransparentAttributes);
		}

		public AnimatedBitmap(Bitmap inSheetBitmap)
		{
			sheetBitmap = inSheetBitmap;
			FrameWidth = sheetBitmap.Width / FramesPerRow;
			FrameHeight = FrameWidth;
		}
	}
}
