/*
 * Checks the web view page: its toolbar menu for sharing and exiting, links that go to other apps
 * instead of loading, and the back key walking the visited list. StaticValues.UrlVisitedList holds
 * loaded pages with home first and drives back navigation. IsBackPressed stays set while a back
 * press is being handled. LoadUrl on FormsAppCompatActivity is called directly, as the web view
 * would when following a link.
 */
using System.Linq;
using Android;
using Android.Content;
using PriteTo.Helpers;
using PriteTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static PriteTo.Tests.Phone;

namespace PriteTo.Tests
{
    public class WebTests
    {
        const string Home = "https://www.portal.example/forum.php";
        const string PageA = "https://www.portal.example/a.php";
        const string PageB = "https://www.portal.example/b.php";

        [Fact]
        public void ToolbarMenuSharesThePlayStoreLinkAndExits()
        {
            var web = Web(LaunchMain());
            var menu = Run(() => web.FindByName<Grid>("exitMenuGrid"));
            // The first toolbar item shows exitMenuGrid, and a tap on maingrid hides it again.
            Run(() => ((IMenuItemController)web.ToolbarItems[0]).Activate());
            Assert.True(menu.IsVisible);
            Tap(Run(() => web.FindByName<Grid>("maingrid")));
            Assert.False(menu.IsVisible);

            Run(() => ((IMenuItemController)web.ToolbarItems[0]).Activate());
            // Share hides the menu and starts a chooser whose inner send intent holds the store
            // link text.
            Tap(Run(() => Label(web, "Share")));
            Assert.False(menu.IsVisible);
            WaitFor(() => AndroidDevice.StartedActivities.Any(i => i.Action == Intent.ActionChooser));
            var chooser = AndroidDevice.StartedActivities.Single(i => i.Action == Intent.ActionChooser);
            Assert.Equal("Play Store Link\nhttps://play.google.com/store/apps/details?id=com.priteto.app",
                ((Intent)chooser.Extras.Get(Intent.ExtraIntent)).GetStringExtra(Intent.ExtraText));

            Tap(Run(() => Label(web, "Exit")));
            Assert.True(AndroidDevice.Current.IsFinishing);
        }

        [Theory]
        [InlineData("market://details?id=com.other")]
        [InlineData("https://play.google.com/store/apps/details?id=com.other")]
        [InlineData("mailto:info@portal.example")]
        [InlineData("tel:+911234567890")]
        [InlineData("https://chat.whatsapp.com/AbCdEf")]
        [InlineData("whatsapp://send?text=Hello")]
        [InlineData("https://api.whatsapp.example/send?package=com.whatsapp&text=Hi")]
        [InlineData("sms:?body=Hello")]
        public void ExternalLinksAreHandedToOtherAppsNotLoaded(string url)
        {
            var main = LaunchMain(() => AndroidDevice.InstalledApps["com.other"] = AndroidDevice.InstalledApps["com.whatsapp"] = new string[0]);
            AndroidDevice.StartedActivities.Clear();
            // Each external link starts exactly one activity, stays out of the visited list and
            // leaves the view model not busy.
            Run(() => FormsAppCompatActivity.LoadUrl(WebView(main), url));
            Assert.Single(AndroidDevice.StartedActivities);
            Assert.Equal(new[] { Home }, StaticValues.UrlVisitedList);
            Assert.False(Run(() => ((ViewWebSourceVM)Web(main).BindingContext).IsBusy));
        }

        [Fact]
        public void BackGoesToThePreviousPageAndASecondPressLeavesTheApp()
        {
            var main = LaunchMain();
            Run(() => FormsAppCompatActivity.LoadUrl(WebView(main), PageA));
            Run(() => FormsAppCompatActivity.LoadUrl(WebView(main), PageB));
            // A is already listed, so loading it again adds nothing and the list stays Home, A, B.
            Run(() => FormsAppCompatActivity.LoadUrl(WebView(main), PageA));
            Assert.Equal(new[] { Home, PageA, PageB }, StaticValues.UrlVisitedList);
            // Back drops the last entry and shows the new last one, A. With Home and A left, the
            // next press finishes the activity instead of going home.
            AndroidDevice.PressBack();
            WaitFor(() => WebUrl(main) == PageA);
            Assert.Equal(new[] { Home, PageA }, StaticValues.UrlVisitedList);
            Assert.False(AndroidDevice.Current.IsFinishing);
            AndroidDevice.PressBack();
            Assert.True(AndroidDevice.Current.IsFinishing);
        }

        [Fact] // each reopening loads a new page; the back press must reach the one on screen
        public void AfterTheAppIsReopenedBackActsOnTheShownPage()
        {
            LaunchMain();
            for (int i = 0; i < 6; i++)
            {
                var main = Reopen();
                Run(() => FormsAppCompatActivity.LoadUrl(WebView(main), PageA));
                Run(() => FormsAppCompatActivity.LoadUrl(WebView(main), PageB));
                AndroidDevice.PressBack();
                // Waiting for IsBackPressed to clear ensures the press was handled before the URL
                // is read.
                WaitFor(() => !StaticValues.IsBackPressed);
                Assert.Equal(PageA, WebUrl(main));
            }
        }

        [Fact]
        public void BackOnTheFirstPageLeavesTheNextPageOpen()
        {
            var main = LaunchMain();
            // A back press with only Home listed neither finishes nor blocks later loads, so the
            // next link is still recorded after Home.
            AndroidDevice.PressBack();
            WaitFor(() => !StaticValues.IsBackPressed);
            Run(() => FormsAppCompatActivity.LoadUrl(WebView(main), PageA));
            Assert.Equal(new[] { Home, PageA }, StaticValues.UrlVisitedList);
        }
    }
}
