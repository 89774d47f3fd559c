/*
 * Lets notification and app-level code stop the alarm sound, close the main activity and toggle
 * sound. Dismissing works by launching an activity with no interface that stops the ringtone owned
 * by MyFirebaseMessagingService and closes itself at once.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using PriteTo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(PriteTo.Droid.Services.CloseApplication))]

namespace PriteTo.Droid.Services
{
    [Activity(Label = "NotificationDismissActivity")]
    public class NotificationDismissActivity : Activity
    {
        /// <summary>
        /// Stops the ringtone only while sound is enabled, and clears PlaySounds so no further
        /// playback follows.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            if (MyFirebaseMessagingService.SoundEnabled)
            {
                MyFirebaseMessagingService.ringtone.Stop();
                MyFirebaseMessagingService.PlaySounds = false;
            }

            // Finishes right away, so the user returns to what they were viewing.
            this.Finish();
            base.OnCreate(savedInstanceState);
        }
    }

    public class CloseApplication : ICloseApplication
    {
        public void CloseApp()
        {
            MainActivity.MyActivity.Finish();
        }
    }
     
    public class NotificationSound : INotificationSound
    {
        /// <summary>
        /// Sets the static flag that OnCreate reads when deciding whether to stop the ringtone.
        /// </summary>
        void INotificationSound.NotificationSound(bool isEnabled)
        {
            MyFirebaseMessagingService.SoundEnabled = isEnabled;
        }
    }
}
