/*
 * Hosts the Xamarin.Forms app on Android and, each time it is created, takes over state left
 * behind by the Firebase messaging service. It stops a looping alert tone and moves a pending
 * notification link into StaticValues before the Forms app loads. It also creates the channel that
 * SendNotification posts into, restores the timer count from shared preferences and records
 * whether the lock screen is secure. Leaving through the back button takes a second press within
 * 1.5 seconds.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Firebase.Iid;
using Android.Util;
using Xamarin.Forms;
using PriteTo.Helpers;

namespace PriteTo.Droid
{
    [Activity(Label = "SB",
        Icon = "@mipmap/applogo", Theme = "@style/MainTheme",
        MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,ScreenOrientation =ScreenOrientation.Portrait)]

    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        internal static readonly string CHANNEL_ID = "my_notification_channel";
        internal static int NOTIFICATION_ID = 100;

        public static Activity MyActivity;
        private const string TAG = "MainActivity";
        private bool doubleBackToExitPressedOnce;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // HandleIntent assigns ringtone before it sets PlaySounds, so ringtone is set whenever
            // this is true; opening the app ends the tone early instead of waiting out its
            // minutes.
            if (MyFirebaseMessagingService.PlaySounds)
            {
                MyFirebaseMessagingService.ringtone.Stop();
                MyFirebaseMessagingService.PlaySounds = false;
            }

            // Clearing the field after copying it hands each link over only once; a later creation
            // with no new alert leaves StaticValues.NotificationLink as it was.
            if (!string.IsNullOrEmpty(MyFirebaseMessagingService.link))
            {
                StaticValues.NotificationLink = MyFirebaseMessagingService.link;
                MyFirebaseMessagingService.link = "";
            }

            this.CreateNotificationChannel();

            // Kept on a static field so other code reads the same "TimerCount" preferences file.
            Utility.Utility.sharedPreferences = global::Android.App.Application.Context.GetSharedPreferences("TimerCount", FileCreationMode.Private);

            // The count is stored as a string and falls back to "2" when the key is absent; text
            // that is not an integer makes Convert.ToInt32 throw FormatException here.
            StaticValues.TimerCountdown = Convert.ToInt32( Utility.Utility.sharedPreferences.GetString("Count","2"));

            // Set before base.OnCreate, which inflates the toolbar and tab bar from these layouts.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            // Forms must be initialised before LoadApplication and before Device.StartTimer is
            // used in OnBackPressed.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            StaticValues.IsKeyGuardSecure = ((KeyguardManager)GetSystemService(KeyguardService)).IsKeyguardSecure;
            this.LoadApplication(new App());

            Android.Util.Log.Debug(TAG, "InstanceID token: " + FirebaseInstanceId.Instance.Token);

            MyFirebaseMessagingService.PlaySounds = false;

            // Holds the most recently created instance so static code can reach an activity.
            MyActivity = this;
        }

        private void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                //Notification channels are new in API 26 (and not a part of the
                //support library). There is no need to create a notification
                //channel on older versions of Android.
                return;
            }

            // The id must match the CHANNEL_ID that SendNotification gives
            // NotificationCompat.Builder. Creating it on every OnCreate is harmless because
            // Android keeps an existing channel's settings.
            var channel = new NotificationChannel(CHANNEL_ID,
                                                  "FCM Notifications",
                                                  NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var notificationManager = (NotificationManager)this.GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// A first press only sets the flags. Presses at 0 and 1000 ms exit; at 0 and 2000 ms the
        /// one-shot timer has already cleared the flag, so the second press counts as a first
        /// again.
        /// </summary>
        public override void OnBackPressed()
        {
            if (doubleBackToExitPressedOnce)
            {
                base.OnBackPressed();
            }
            else
            {
                StaticValues.IsBackPressed = true;
                doubleBackToExitPressedOnce = true;
                Device.StartTimer(TimeSpan.FromMilliseconds(1500), () => { doubleBackToExitPressedOnce = false; return false; });
            }
        }
    }
}
