using System.Drawing;
using System.Drawing.Imaging;

namespace PlayWithFriends
{
	public class Settings
	{
		public Settings()
		{
		}

		/// <summary>
		/// Prefixes for embedded resource names, made of the default namespace plus the folder,
		/// with a filename added after.
		/// </summary>
		public const string ImageResourceLoc = "PlayWithFriends.images.";
		public const string SoundResourceLoc = "PlayWithFriends.sounds.";

		//background
		public const string BackgroundImageFilename="background.jpg";	//just use the filename here, build the full path later
		//create some background stars
		public const int NoOfBackgroundStars = 10;
		public const int NoOfColoredBackgroundStars = 5;
		public static readonly Color BackgroundColor = Color.Black;
		/// <summary>
		/// Magenta acts as the colour key. Image pixels of exactly this value are skipped when
		/// drawn with TransparentAttributes.
		/// </summary>
		public static readonly Color TransparentColor = Color.FromArgb(254,0,254);

		//ship
		public const string ShipImageFilename = @"ship.png";
		public const string ExplosionImageFilename = @"explosion.png";
		public const string DamageSound = @"damaged.wav";
		public const string DestroyedSound = @"destroyed.wav";
		public const string ShotSound = @"shot.wav";
		public static readonly ImageAttributes TransparentAttributes = new ImageAttributes();

		//aliens, in the order the levels pick them by index
		public static readonly string[] AlienImageFilenames = {@"alien0.png", @"alien1.png", @"alien2.png"};
		public const string BossImageFilename = @"boss.png";



		/// <summary>
		/// The colour key is set once, before any use of the shared attributes.
		/// </summary>
		static Settings()
		{
			TransparentAttributes.SetColorKey(TransparentColor, TransparentColor);
		}
	}
}
