/*
 * Receives Firebase messages and turns each into a local notification that opens MainActivity,
 * optionally looping an alert tone. HandleIntent reads the raw intent extras first, pulling a
 * link, a sound flag and a minute count into static fields. It rebuilds a RemoteMessage from the
 * extras and passes it to OnMessageReceived, which posts the notification. When the sound flag is
 * set, a looping ringtone starts and stops after count minutes unless a newer tone has replaced
 * it. MainActivity shares these statics, stopping the tone and taking the link when the app opens.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Firebase.Messaging;
using PriteTo.Droid.Services;
using PriteTo.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PriteTo.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        // True while a tone started by HandleIntent should be playing; every path that stops the
        // tone clears it.
        public static bool PlaySounds = false;
        private static bool playerPlaying = false;
        const string TAG = "MyFirebaseMsgService";
        public static ISharedPreferences prefFirebase;
        public static bool notificationEnabled = false;
        // Static and only overwritten when an alert carries the key, so an alert without it reuses
        // the previous alert's setting.
        public static bool SoundEnabled = false;
        // The last comma-separated part of the latest body; MainActivity copies it and resets it
        // to empty.
        public static string link = "";

        public static int index = 0;
        // Minutes the tone plays; defaults to 2 and, like SoundEnabled, keeps the last value an
        // alert supplied.
        public static int count = 2;
        public static string timeCount = string.Empty;

        private MediaPlayer player;
        // Static so MainActivity can stop the tone from outside the service.
        public static Ringtone ringtone;

        public override void OnMessageReceived(RemoteMessage message)
        {
            Android.Util.Log.Debug(TAG, "From: " + message.From);
           

            var title = "SB";

            // GetNotification returns the notification part of the message; a message that
            // HandleIntent rebuilds from data only has none, so the body is then read from the data.
            string notificationBody = message.GetNotification()?.Body;
            if (notificationBody == null)
                message.Data.TryGetValue("gcm.notification.body", out notificationBody);
            Android.Util.Log.Debug(TAG, "Notification Message Body: " + notificationBody);

            SendNotification(title, notificationBody, message.Data);

            // SendNotification posts every alert with id 101, so a new alert replaces the previous
            // notification.
            MainActivity.NOTIFICATION_ID = 100;
        }

        public override async void HandleIntent(Intent intent)
        {
            bool received = false;
            try
            {
                if (intent.Extras != null)
                {
                    var builder = new RemoteMessage.Builder("MyFirebaseMessagingService");
                    // Every extra is copied into the rebuilt message as a string, and three keys
                    // are also parsed into statics along the way.
                    foreach (var key in intent.Extras.KeySet())
                    {
                        if (key.Equals("gcm.notification.body"))
                        {
                            var body = intent.Extras.Get(key).ToString();
                            string[] parts = body.Split(',');
                            // A body "a,b,c" gives link "c"; a body without a comma gives the
                            // whole body.
                            link = parts[parts.Length - 1];
                        }
                        if (key.Equals("gcm.notification.sound2"))
                        {
                            // Accepts "true" or "false" in any case; other text throws
                            // FormatException, and because received is still false the catch
                            // passes the intent to the base handler.
                            SoundEnabled = Convert.ToBoolean(intent.Extras.Get(key).ToString());
                        }
                        if (key.Equals("gcm.notification.title_loc_key"))
                        {
                            count = Convert.ToInt32(intent.Extras.Get(key).ToString());
                        }
                        builder.AddData(key, intent.Extras.Get(key).ToString());
                    }
                    this.OnMessageReceived(builder.Build());
                }
                else
                {
                    base.HandleIntent(intent);
                }
                // Marks that the message was handed on, so a later failure in the sound code does
                // not process it twice.
                received = true;

                if (SoundEnabled)
                {
                    // A second alert while a tone plays starts no new tone but still waits its own
                    // delay. Alert A at minute 0 and alert B at minute 1, both with count 2, stop
                    // the shared tone at minute 2; B's delay ends at minute 3 and stops it again.
                    if (!PlaySounds)
                    {
                        // Points at the same raw sound that SendNotification sets on the
                        // notification.
                        Android.Net.Uri uri = Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + Resource.Raw.playsound);
                        ringtone = RingtoneManager.GetRingtone(this, uri);

                        ringtone.Play();
                        ringtone.Looping = true;
                        PlaySounds = true;
                    }


                    // With count 2 this waits 120000 ms, i.e. 2 minutes, before the tone stops. A
                    // newer alert's tone, started after this one was stopped, is left playing.
                    var tone = ringtone;
                    await Task.Delay(60000 * count);
                    if (ringtone == tone)
                    {
                        PlaySounds = false;
                        ringtone.Stop();
                    }
                }
            }
            catch(Exception ex)
            {
                // On a failure before the alert was handed on, the base handler still processes
                // the intent so the alert is not lost.
                if (!received)
                    base.HandleIntent(intent);
            }
        }

        // Counts one-minute Forms timer ticks and stops the tone on the tick equal to count, so
        // count 2 stops it after two minutes; ringtone must already be set.
        public  void TimerCount()
        {
            index = 0;
            Device.StartTimer(TimeSpan.FromMinutes(1), () =>
            {
                index++;
                if(index == count)
                {
                    PlaySounds = false;
                    ringtone.Stop();
                    return false;
                }
                else
                {
                    return true;
                }


            });
        }

        // Restarting on completion while PlaySounds is true makes the player loop; once it is
        // false the player is stopped and marked idle.
        private void Player_Completion(object sender, EventArgs e)
        {
            if (PlaySounds)
            {
                player.Start();
            }
            else
            {
                player.Stop();
                playerPlaying = false;
            }
        }

        void SendNotification(string title, string messageBody, IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop closes activities above an existing MainActivity, so the data extras reach
            // that instance.
            intent.AddFlags(ActivityFlags.ClearTop);
            foreach (var key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }
            // The shared id doubles as the PendingIntent request code and the notification id.
            MainActivity.NOTIFICATION_ID = 101;
            var pendingIntent = PendingIntent.GetActivity(this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot);

            var dismissIntent = new Intent(this, typeof(NotificationDismissActivity));
            // Both PendingIntents use request code 101 but target different activities, so Android
            // keeps them distinct; OneShot lets each fire once.
            var dismissPendingIntent = PendingIntent.GetActivity(this, MainActivity.NOTIFICATION_ID, dismissIntent, PendingIntentFlags.OneShot);
              
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.CHANNEL_ID)  
                                        .SetSmallIcon(Resource.Drawable.icon_logo)
                                        .SetContentTitle(title)
                                        .SetContentText(messageBody) 
                                        .SetDeleteIntent(dismissPendingIntent)
                                        .SetAutoCancel(true)
                                        .SetSound(Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + Resource.Raw.playsound))
                                        .SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.logo_priteto_app_icon_round))
                                        .SetContentIntent(pendingIntent);


           

            var notificationManager = NotificationManagerCompat.From(this);
            notificationManager.Notify(MainActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
