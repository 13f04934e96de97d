using System.Media;

namespace PlayWithFriends
{
	/// <summary>
	/// A sound effect from the embedded wave files. Play starts it and returns at once, so the
	/// game is not held up.
	/// </summary>
	public class Sound
	{
		private SoundPlayer player;

		public void Play()
		{
			player.Play();
		}

		public Sound(string inFilename)
		{
			player = new SoundPlayer(typeof(Sound).Assembly.GetManifestResourceStream(Settings.SoundResourceLoc + inFilename));
			player.Load();
		}
	}
}
