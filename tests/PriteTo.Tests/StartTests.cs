/*
 * Checks what app start does: it stops a ringing alert tone, takes the alert link, reads the saved
 * alarm minutes, creates the notification channel and chooses the first page. Launch callbacks set
 * device and static state before start, so the start code sees them. The first page depends on
 * whether the keyguard is secure and which lock type is saved.
 */
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.Content;
using PriteTo.Droid;
using PriteTo.Helpers;
using PriteTo.Models;
using PriteTo.Stubs;
using PriteTo.Views;
using Xamarin.Forms;
using Xunit;
using static PriteTo.Tests.Phone;

namespace PriteTo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartStopsTheToneTakesTheAlertLinkAndReadsTheAlarmMinutes()
        {
            // The tone is playing before launch, so start must stop it and empty link.
            var tone = Android.Media.RingtoneManager.GetRingtone(null, Android.Net.Uri.Parse("tone"));
            Launch(() =>
            {
                tone.Play();
                MyFirebaseMessagingService.ringtone = tone;
                MyFirebaseMessagingService.PlaySounds = true;
                MyFirebaseMessagingService.link = "https://www.portal.example/alert";
                AndroidDevice.Preferences["TimerCount"] = new Dictionary<string, string> { ["Count"] = "5" };
            });
            Assert.False(tone.IsPlaying);
            Assert.Equal("", MyFirebaseMessagingService.link);
            Assert.Equal("my_notification_channel", AndroidDevice.Channels.Single().Id);
            // TimerCountdown is read from the TimerCount preference, here 5; the next launch,
            // which does not set it, gives the default 2.
            Assert.Equal(5, StaticValues.TimerCountdown);
            Assert.IsType<MainPage>(Run(() => Application.Current.MainPage));

            Launch();
            Assert.Equal(2, StaticValues.TimerCountdown);
        }

        [Theory]
        [InlineData(false, "pin", typeof(PasswordNotRegistered))]
        [InlineData(true, "pin", typeof(CreatePin))]
        [InlineData(true, "password", typeof(CreatePassword))]
        [InlineData(true, "pattern", typeof(CreatePattern))]
        [InlineData(true, null, typeof(MainPage))]
        public void FirstPageFollowsTheKeyguardAndTheSavedLock(bool keyguardSecure, string lockType, System.Type page)
        {
            Launch(() =>
            {
                AndroidDevice.KeyguardSecure = keyguardSecure;
                if (lockType != null)
                    AndroidDevice.SavedProperties = new Dictionary<string, object> { ["PasswordType"] = lockType, ["PasswordValue"] = "1234" };
            });
            Assert.IsType(page, Run(() => Application.Current.MainPage));
        }

        [Fact]
        public void MainPageLoadsHomeAndMenuSendsTheTokenAndOpensTheAlertLinkOnce()
        {
            var main = LaunchMain(() =>
            {
                // IsFCMSaved false makes the main page send the stored token with default settings
                // and then set the flag to true.
                AndroidDevice.SavedProperties = new Dictionary<string, object> { ["FCMToken"] = "token-stored", ["IsFCMSaved"] = false };
                MyFirebaseMessagingService.link = "https://www.portal.example/post/7";
            });
            Assert.IsType<MenuPage>(main.Flyout);
            Assert.Equal("https://www.portal.example/forum.php", WebUrl(main));
            // Each section is listed as header:entry names; Home and Contact have no entries.
            var sections = Run(() => ((MenuPage)main.Flyout).FindByName<StackLayout>("stackMain").Children.Cast<MenuItemsListView>()
                .Select(s => s.FindByName<Label>("lblHeader").Text + ":" + string.Join(",",
                    ((List<MobileMenu>)s.FindByName<ListView>("ListViewMenu").ItemsSource).Select(m => m.menu_name))).ToList());
            Assert.Equal(new[] { "Home:", "News:Local,Sports", "Contact:" }, sections);
            Assert.Equal("isnotification=1 issound=False timer=2", ApiServer.Devices["token-stored"]);
            Assert.True((bool)Run(() => Application.Current.Properties["IsFCMSaved"]));
            var opened = AndroidDevice.StartedActivities.Where(i => i.Action == Intent.ActionView).ToList();
            Assert.Equal("https://www.portal.example/post/7", opened.Single().Data.ToString());

            // A link with text before it opens nothing, and the home page still loads.
            main = LaunchMain(() => MyFirebaseMessagingService.link = "New post: https://www.portal.example/post/8");
            Assert.Equal("https://www.portal.example/forum.php", WebUrl(main));
            Assert.DoesNotContain(AndroidDevice.StartedActivities, i => i.Action == Intent.ActionView);
        }

        [Fact]
        public void SettingButtonOpensSecuritySettingsAndClosesTheApp()
        {
            var activity = Launch(() => AndroidDevice.KeyguardSecure = false);
            // With an insecure keyguard, the first button on the page opens security settings and
            // finishes the activity.
            Run(() => Find<Button>(Application.Current.MainPage).SendClicked());
            Assert.Equal("android.settings.SECURITY_SETTINGS", AndroidDevice.StartedActivities.Last().Action);
            Assert.True(activity.IsFinishing);
        }
    }
}
