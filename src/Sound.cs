using System.Media;

namespace EvleTro
{
	/// <summary>
	/// A wave file that Play starts without waiting for it to end.
	/// </summary>
	public class Sound
	{
		private SoundPlayer oPlayer;

		public Sound(string sFile)
		{
			oPlayer = new SoundPlayer(sFile);
		}

		public void Play()
		{
			oPlayer.Play();
		}
	}
}
