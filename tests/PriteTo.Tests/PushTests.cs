/*
 * Covers the push messaging service: token refresh, incoming alerts posted as notification 101
 * with a looping tone, and the taps and dismissals that stop it. Alert builds the receive intent
 * with the extras the service reads: body, sound flag and alarm minutes. The service's static
 * fields ringtone, link, count and PlaySounds are shared state that the tests read after each
 * delivery.
 */
using System.Linq;
using Android;
using Android.Content;
using PriteTo.Droid;
using PriteTo.Helpers;
using Xamarin.Forms;
using Xunit;
using static PriteTo.Tests.Phone;

namespace PriteTo.Tests
{
    public class PushTests
    {
        /// <summary>
        /// The body may hold text and a link separated by commas; the last part is taken as the
        /// link.
        /// </summary>
        static Intent Alert(string body, string alarm, string minutes) => new Intent("com.google.android.c2dm.intent.RECEIVE")
            .PutExtra("gcm.notification.body", body)
            .PutExtra("gcm.notification.sound2", alarm)
            .PutExtra("gcm.notification.title_loc_key", minutes);


        [Fact]
        public void NewTokenIsStoredAndSentToTheServer()
        {
            Launch();
            AndroidDevice.RefreshToken(AppAssembly, "token-refreshed");
            // The server save finishes after RefreshToken returns, hence WaitFor; the first send
            // carries the default settings.
            WaitFor(() => Saved("IsFCMSaved") is true);
            Assert.Equal("token-refreshed", Saved("FCMToken"));
            Assert.Equal("isnotification=1 issound=False timer=2", Sent("token-refreshed"));

            // An empty token turns IsFCMSaved back to false.
            AndroidDevice.RefreshToken(AppAssembly, "");
            WaitFor(() => Saved("IsFCMSaved") is false);
        }

        [Fact]
        public void AlertIsPostedWithItsLinkAndLoopsTheToneUntilTheAppOpens()
        {
            Launch();
            AndroidDevice.Deliver(AppAssembly, Alert("New post,https://www.portal.example/post/9", "True", "1"));
            var notification = AndroidDevice.Notifications[101];
            Assert.Equal("SB", notification.Title);
            // The whole body, link included, becomes the notification text.
            Assert.Equal("New post,https://www.portal.example/post/9", notification.Text);
            var tone = MyFirebaseMessagingService.ringtone;
            Assert.True(tone.IsPlaying && tone.Looping);

            // A tap starts MainActivity carrying the minutes extra and stops the tone; the link
            // then opens in a view activity.
            AndroidDevice.TapNotification(101);
            var opened = AndroidDevice.StartedActivities.First(i => i.Component == typeof(MainActivity) && i.Extras != null);
            Assert.Equal("1", opened.GetStringExtra("gcm.notification.title_loc_key"));
            Assert.False(tone.IsPlaying);
            WaitFor(() => AndroidDevice.StartedActivities.Any(i => i.Data?.ToString() == "https://www.portal.example/post/9"));
        }

        [Fact]
        public void DismissingStopsTheToneAndTheAlarmMinutesEndIt()
        {
            Launch();
            AndroidDevice.Deliver(AppAssembly, Alert("a,b,https://www.portal.example/post/3", "True", "1"));
            // With three comma-separated parts, the link is the last one.
            Assert.Equal("https://www.portal.example/post/3", MyFirebaseMessagingService.link);
            AndroidDevice.DismissNotification(101);
            Assert.False(MyFirebaseMessagingService.ringtone.IsPlaying);

            // Minutes of 0 set count to 0, so PlaySounds ends and the tone stops. Two play lines
            // in the log match the two deliveries.
            AndroidDevice.Deliver(AppAssembly, Alert("https://www.portal.example/post/4", "True", "0"));
            Assert.Equal(0, MyFirebaseMessagingService.count);
            WaitFor(() => !MyFirebaseMessagingService.PlaySounds);
            Assert.False(MyFirebaseMessagingService.ringtone.IsPlaying);
            Assert.Equal(2, AndroidDevice.LogLines.Count(l => l.StartsWith("I/Ringtone: play")));
        }
    }
}
