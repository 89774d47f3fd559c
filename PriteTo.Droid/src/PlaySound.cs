/*
 * StartPlayingSound raises the static PlaySounds event synchronously, so each subscribed handler
 * runs on the caller's thread before the call returns.
 */
namespace PriteTo.Droid
{
   public class PlaySound
    {
        public delegate void SoundDelegate();
        public static event SoundDelegate PlaySounds;
        public static bool StopSound;
        public static bool PlayingSound;
        public static global::Android.App.Activity CurrentActivity;
        public static void StartPlayingSound()
        {
            PlaySounds();
        }
    }
}
