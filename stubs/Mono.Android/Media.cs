// Stand-in for the Android platform: Android.Media (the audio manager keeps the mute state; no sound is played).
namespace Android.Media
{
	public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

	public class AudioManager : Java.Lang.Object
	{
		public bool MusicMuted { get; private set; }
		public void SetStreamMute(Stream streamType, bool state) { if (streamType == Stream.Music) MusicMuted = state; }
		public bool IsMusicActive { get { return false; } }
	}
}
