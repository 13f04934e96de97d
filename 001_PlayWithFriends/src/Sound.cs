using System.IO;
using System.Media;

namespace PlayWithFriends
{
	/// <summary>
	/// A sound effect from the embedded wave files. Play starts it and returns at once, so the
	/// game is not held up.
	/// </summary>
	public class Sound
	{
		private byte[] wave;

		/// <summary>
		/// Mono's SoundPlayer keeps one audio device, which two plays of one player at once break,
		/// so each play gets a player of its own over the loaded wave.
		/// </summary>
		public void Play()
		{
			new SoundPlayer(new MemoryStream(wave)).Play();
		}

		public Sound(string inFilename)
		{
			MemoryStream stream = new MemoryStream();
			typeof(Sound).Assembly.GetManifestResourceStream(Settings.SoundResourceLoc + inFilename).CopyTo(stream);
			wave = stream.ToArray();
		}
	}
}
