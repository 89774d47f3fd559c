/*
 * Exercises the flyout menu: its sections, each a MenuItemsListView, the links they load into the
 * web view, and the notification, sound and minute settings sent for the stored token. Sent
 * returns what was last received for a token, as isnotification, issound and timer values. The
 * tests use it to check what each toggle sends and that refused changes are rolled back, so later
 * saves do not carry them.
 */
using System.Collections.Generic;
using Android;
using PriteTo.Helpers;
using PriteTo.Models;
using PriteTo.Views;
using Xamarin.Forms;
using Xunit;
using static PriteTo.Tests.Phone;

namespace PriteTo.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Finds the first section whose lblHeader text matches, so headers must be unique for this
        /// to pick the intended one.
        /// </summary>
        static MenuItemsListView Section(MainPage main, string header) =>
            Run(() => Find<MenuItemsListView>(main.Flyout, s => s.FindByName<Label>("lblHeader").Text == header));

        [Fact]
        public void ArrowOpensTheEntriesAndAnEntryLoadsItsLinkAndClosesTheMenu()
        {
            var main = LaunchMain();
            var news = Section(main, "News");
            var list = Run(() => news.FindByName<ListView>("ListViewMenu"));
            var arrow = Run(() => news.FindByName<Image>("imgArrow"));
            // Each tap on the arrow flips the entry list's visibility, which is checked with
            // WaitFor rather than at once.
            Tap(arrow);
            WaitFor(() => list.IsVisible);
            Tap(arrow);
            WaitFor(() => !list.IsVisible);

            Run(() =>
            {
                // Seeding an earlier URL and opening the flyout lets the test see that tapping a
                // row resets the visited list to that row's link alone and closes the menu. Row
                // index 1 is the second News entry, Sports.
                main.IsPresented = true;
                StaticValues.UrlVisitedList.Add("https://www.portal.example/earlier");
                list.NotifyRowTapped(1, null);
            });
            Assert.Equal("https://www.portal.example/news.php?c=sports", WebUrl(main));
            Assert.Equal(new[] { "https://www.portal.example/news.php?c=sports" }, StaticValues.UrlVisitedList);
            Assert.False(main.IsPresented);
        }

        [Fact]
        public void OnlyAHeaderWithoutActiveEntriesLoadsItsOwnLink()
        {
            var main = LaunchMain();
            // The News header has active entries, so tapping it loads nothing and the web view
            // stays on the home page. The Contact header, which has no entries, loads its own
            // link.
            Tap(Run(() => Section(main, "News").FindByName<Label>("lblHeader")));
            Assert.Equal("https://www.portal.example/forum.php", WebUrl(main));
            Tap(Run(() => Section(main, "Contact").FindByName<Label>("lblHeader")));
            Assert.Equal("https://www.portal.example/contact.php", WebUrl(main));

            // The single entry here counts as inactive, so the arrow is hidden and the header
            // loads its own link, as for an empty section.
            var inactiveOnly = Run(() => new MenuItemsListView("Old", "", "https://www.portal.example/old.php",
                new List<MobileMenu> { new MobileMenu { menu_name = "Gone", menu_link = "https://www.portal.example/gone.php" } }));
            Assert.False(Run(() => inactiveOnly.FindByName<Image>("imgArrow").IsVisible));
            Tap(Run(() => inactiveOnly.FindByName<Label>("lblHeader")));
            Assert.Equal("https://www.portal.example/old.php", WebUrl(main));
        }

        [Fact]
        public void SettingsAreSentAndAnAcceptedMinuteChoiceIsStored()
        {
            var menu = (MenuPage)LaunchWithToken("token-settings").Flyout;
            // frameBox toggles notifications; from the defaults (1, False, 2) the first tap sends
            // isnotification=0.
            Tap(Run(() => menu.FindByName<Frame>("frameBox")));
            WaitFor(() => Sent("token-settings") == "isnotification=0 issound=False timer=2");
            // Turning sound on also shows the alarm timer choices.
            Tap(Run(() => menu.FindByName<Frame>("frameBoxSound")));
            Assert.True(Run(() => menu.FindByName<StackLayout>("stkAlarmTimer").IsVisible));
            WaitFor(() => Sent("token-settings") == "isnotification=0 issound=True timer=2");
            // frame2 sends timer=3. Once the server accepts it, 3 is stored in the TimerCount
            // preferences and in TimerCountdown.
            Tap(Run(() => menu.FindByName<Frame>("frame2")));
            WaitFor(() => menu.FindByName<Image>("imgChecked2").IsVisible);
            Assert.Equal("isnotification=0 issound=True timer=3", Sent("token-settings"));
            Assert.Equal("3", AndroidDevice.Preferences["TimerCount"]["Count"]);
            Assert.Equal(3, StaticValues.TimerCountdown);
        }

        [Fact]
        public void RefusedTogglesRollBackThePageAndWhatTheNextSaveSends()
        {
            // An empty token makes every save fail, so the page reverts each toggle: sound stays
            // unchecked with its timer hidden, and notification stays checked.
            var menu = (MenuPage)LaunchWithToken("").Flyout;
            Tap(Run(() => menu.FindByName<Frame>("frameBoxSound")));
            WaitFor(() => !menu.FindByName<Image>("imgCheckedSound").IsVisible && !menu.FindByName<StackLayout>("stkAlarmTimer").IsVisible);
            Tap(Run(() => menu.FindByName<Frame>("frameBox")));
            WaitFor(() => menu.FindByName<Image>("imgChecked").IsVisible);

            // Under a working token, the next save sends the defaults for both reverted toggles,
            // with frame3's timer of 5; the refused values were not kept behind the page.
            Run(() => Application.Current.Properties["FCMToken"] = "token-rollback");
            Tap(Run(() => menu.FindByName<Frame>("frame3")));
            WaitFor(() => menu.FindByName<Image>("imgChecked3").IsVisible);
            Assert.Equal("isnotification=1 issound=False timer=5", Sent("token-rollback"));
        }

        [Fact]
        public void RefusedMinuteChoiceIsNotSentLater()
        {
            var menu = (MenuPage)LaunchWithToken("").Flyout;
            Tap(Run(() => menu.FindByName<Frame>("frame3")));
            WaitFor(() => !menu.FindByName<ActivityIndicator>("activity").IsRunning);
            Assert.False(Run(() => menu.FindByName<Image>("imgChecked3").IsVisible));
            // The refused choice of 5 leaves TimerCountdown at 2, and the next accepted save still
            // sends timer 2.
            Assert.Equal(2, StaticValues.TimerCountdown);

            Run(() => Application.Current.Properties["FCMToken"] = "token-minutes");
            Tap(Run(() => menu.FindByName<Frame>("frameBox")));
            WaitFor(() => Sent("token-minutes") != null);
            Assert.Equal("isnotification=0 issound=False timer=2", Sent("token-minutes"));
        }
    }
}
