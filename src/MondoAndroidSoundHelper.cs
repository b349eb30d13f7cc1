/*
 * Keeps a static AudioManager set by other code and uses it to mute the music stream or ask
 * whether music is playing; while it is null, SetMuted does nothing and HasSound is false.
 */
using System.Timers;
using Android.Media;
using Android.App;

namespace ElbeRel
{
    class MondoAndroidSoundHelper
    {
        public static AudioManager PlayerAudioManager = null;
        private static Activity mPlayerActivity = null;

        public static Activity PlayerActivity
        {
            set
            {
                mPlayerActivity = value;
            }
        }

        public static void SetMuted(bool muted)
        {
            if (PlayerAudioManager != null)
            {
                PlayerAudioManager.SetStreamMute(Stream.Music, muted);
            }
        }

        public static bool HasSound
        {
            get
            {
                return (PlayerAudioManager != null && PlayerAudioManager.IsMusicActive);
            }
        }

    }
}
