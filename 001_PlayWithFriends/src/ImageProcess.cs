using System.Drawing;
using PlayWithFriends;

namespace ImageProcess
{
	/// <summary>
	/// Loads the game's images from the embedded resources.
	/// </summary>
	public class ImageLoader
	{
		/// <summary>
		/// The resource stream is left open, as a Bitmap needs its stream for as long as it lives.
		/// </summary>
		public static Bitmap LoadBitmap(string inFilename)
		{
			return new Bitmap(typeof(ImageLoader).Assembly.GetManifestResourceStream(Settings.ImageResourceLoc + inFilename));
		}
	}
}
