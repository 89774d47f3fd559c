/*
 * Checks the Android IShare service that hands links to other apps through intents. Share launches
 * the app, clears earlier started activities, marks the given packages as installed and gets the
 * service from DependencyService. Each test therefore sees only the intents its own call started.
 * Dial and mail links become view intents, store links a main launch of an installed package, and
 * message links carry decoded text.
 */
using System.Linq;
using Android;
using Android.Content;
using PriteTo.Services;
using Xamarin.Forms;
using Xunit;
using static PriteTo.Tests.Phone;

namespace PriteTo.Tests
{
    public class ShareTests
    {
        static IShare Share(params string[] apps)
        {
            Launch();
            AndroidDevice.StartedActivities.Clear();
            foreach (var app in apps)
                AndroidDevice.InstalledApps[app] = new string[0];
            return Run(() => DependencyService.Get<IShare>());
        }

        /// <summary>
        /// Single fails if a call started no activity or more than one.
        /// </summary>
        static Intent Started => AndroidDevice.StartedActivities.Single();

        [Theory]
        [InlineData("tel:+911234567890", Intent.ActionView, null, "tel:+911234567890")]
        [InlineData("mailto:info@portal.example", Intent.ActionView, null, "mailto:info@portal.example")]
        [InlineData("market://details?id=com.other&hl=en", Intent.ActionMain, "com.other", null)]
        [InlineData("https://play.google.com/store/apps/details?id=com.other", Intent.ActionMain, "com.other", null)]
        [InlineData("https://chat.whatsapp.com/AbCdEf", Intent.ActionView, "com.whatsapp", null)]
        public void LinksOpenTheirApps(string link, string action, string package, string data)
        {
            // Every case also requires the NewTask flag and no toast.
            Share("com.other", "com.whatsapp").ShareWithApp(link, "");
            Assert.Equal(action, Started.Action);
            Assert.Equal(package, Started.Package);
            Assert.Equal(data, Started.Data?.ToString());
            Assert.True(Started.Flags.HasFlag(ActivityFlags.NewTask));
            Assert.Empty(AndroidDevice.Toasts);
        }

        [Fact]
        public void MessagesAreDecodedForTheSmsAppAndWhatsApp()
        {
            var share = Share("com.whatsapp");
            // The body is URL-decoded: %20 and + become spaces and %21 becomes '!'. Only the bare
            // sms: scheme is kept as data.
            share.ShareWithApp("sms:?body=Hi%20there+friend%21", "");
            Assert.Equal("sms:", Started.Data.ToString());
            Assert.Equal("Hi there friend!", Started.GetStringExtra("sms_body"));

            AndroidDevice.StartedActivities.Clear();
            // The phone number is reduced to its digits, so "+91 98765 43210" gives 919876543210,
            // and the jid suffix is added to it.
            share.ShareWithApp("whatsapp://send?text=Hello%20there&phone=+91 98765 43210", "");
            Assert.Equal(Intent.ActionSend, Started.Action);
            Assert.Equal("com.whatsapp", Started.Package);
            Assert.Equal("Hello there", Started.GetStringExtra(Intent.ExtraText));
            Assert.Equal("919876543210@s.whatsapp.net", Started.GetStringExtra("jid"));
        }

        [Fact]
        public void WhatsAppFallsBackToTheBusinessAppElseSaysNotFound()
        {
            var share = Share("com.whatsapp.w4b");
            // An app listed with only a main action does not qualify, so the business package is
            // used. With nothing installed, the toast reports that WhatsApp was not found.
            AndroidDevice.InstalledApps["com.whatsapp"] = new[] { Intent.ActionMain };
            share.ShareWithApp("whatsapp://send?text=Hello", "");
            Assert.Equal("com.whatsapp.w4b", Started.Package);

            AndroidDevice.InstalledApps.Clear();
            share.ShareWithApp("whatsapp://send?text=Hello", "");
            Assert.Equal("WhatsApp not found", AndroidDevice.Toasts.Single());
        }

        [Fact]
        public void FailureSaysAppNotFound()
        {
            // A null link makes the share fail, which only shows the App not found toast.
            Share().ShareWithApp(null, "");
            Assert.Equal("App not found.", AndroidDevice.Toasts.Single());
        }
    }
}
