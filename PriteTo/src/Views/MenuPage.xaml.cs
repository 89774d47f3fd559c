/*
 * Builds the side menu page. It restores the notification, sound and countdown-timer choices from
 * application properties and static values, and shows each choice as a check image or an empty
 * frame. Every change is sent to the server along with the stored FCM token. Toggling notification
 * or sound changes the screen and the stored value first, then calls the server and reverts if the
 * server answers false. A timer choice changes the screen only after the server accepts it. Static
 * events from ViewWebSourceVM add menu sections and pass the home URL on through UpdateUrlEvent,
 * and a section's hide event sends the root page to Browse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PriteTo.Helpers;
using PriteTo.Models;
using PriteTo.Services;
using PriteTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriteTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Mirrors the notification check and is sent as the notification flag with every timer and
        /// sound request.
        /// </summary>
        bool isNotification;
        bool isSoundEnabled;
        /// <summary>
        /// Selected countdown choice, 2, 3 or 5; it stays 0 when StaticValues.TimerCountdown holds
        /// none of these, and then 0 is what toggle requests send.
        /// </summary>
        int timerCount;
        public MenuPage()
        {
            InitializeComponent();
            try
            {
                // The handlers subscribe to static events, so the view model can reach this page
                // without holding a reference to it.
                ViewWebSourceVM.HomeUrlUpdateEvent += ViewWebSourceVM_HomeUrlUpdateEvent;
                ViewWebSourceVM.StackMainBindingEvent += ViewWebSourceVM_StackMainBindingEvent;
                MenuItemsListView.HideMenuPageEvent += MenuItemsListView_HideMenuPageEvent;
                // The stored value is a string; Convert.ToBoolean parses both the "true" written
                // here and the "True" written by Convert.ToString in the rollback methods.
                if (Application.Current.Properties.Keys.Contains("Notification"))
                {
                    if (Convert.ToBoolean(Application.Current.Properties["Notification"]))
                    {
                        frameBox.IsVisible = false;
                        imgChecked.IsVisible = true;
                        isNotification = true;
                    }
                    else
                    {
                        frameBox.IsVisible = true;
                        imgChecked.IsVisible = false;
                        isNotification = false;
                    }
                }
                else {
                    // With no stored setting, notifications default to on and that default is
                    // saved, so the next construction takes the branch above.
                    frameBox.IsVisible = false;
                    imgChecked.IsVisible = true;
                    isNotification = true;
                    Application.Current.Properties["Notification"] = "true";
                }
                if (Application.Current.Properties.Keys.Contains("NotificationSound"))
                {
                    if (Convert.ToBoolean(Application.Current.Properties["NotificationSound"]))
                    {
                        frameBoxSound.IsVisible = false;
                        imgCheckedSound.IsVisible = true;
                        isSoundEnabled = true;
                        stkAlarmTimer.IsVisible = true;
                    }
                    else
                    {
                        frameBoxSound.IsVisible = true;
                        imgCheckedSound.IsVisible = false;
                        isSoundEnabled = false;
                        stkAlarmTimer.IsVisible = false;
                    }
                }
                else
                {
                    // Sound defaults to off, which also hides the alarm timer row, since that row
                    // is shown only while sound is enabled.
                    frameBoxSound.IsVisible = true;
                    imgCheckedSound.IsVisible = false;
                    isSoundEnabled = false;
                    stkAlarmTimer.IsVisible = false;
                    Application.Current.Properties["NotificationSound"] = "false";
                }
                // Only the three values offered by the timer frames are recognised; any other
                // value leaves the timer frames untouched and timerCount at 0.
                if (StaticValues.TimerCountdown == 2)
                {
                    frame1.IsVisible = false;
                    imgChecked1.IsVisible = true;
                    timerCount = StaticValues.TimerCountdown;
                }
                else if (StaticValues.TimerCountdown == 3)
                {
                    frame2.IsVisible = false;
                    imgChecked2.IsVisible = true;
                    timerCount = StaticValues.TimerCountdown;
                }
                else if (StaticValues.TimerCountdown == 5)
                {
                    frame3.IsVisible = false;
                    imgChecked3.IsVisible = true;
                    timerCount = StaticValues.TimerCountdown;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Browse shows the web page. RootPage is null when the main page is not a MainPage.
        /// </summary>
        private async void MenuItemsListView_HideMenuPageEvent()
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Browse);
        }

		/// <summary>
		/// Each raise appends one more section, so sections appear in the order the view model
		/// raises them; the header, image, URL and item list are handed to the new section as
		/// received.
		/// </summary>
		private void ViewWebSourceVM_StackMainBindingEvent(string headerName, string headerImage,string url, List<MobileMenu> list)
        {
            try
            {
                stackMain.Children.Add(new MenuItemsListView(headerName, headerImage, url,list));
                // Incremented only after Add returns, so it counts sections that were actually
                // added.
                itemsCount++; 
            }
            catch (Exception)
            {
            }
        }

        private void ViewWebSourceVM_HomeUrlUpdateEvent()
        {
            // Forwards the current StaticValues.HomeUrl to the subscribers of UpdateUrlEvent.
            UpdateUrlEvent(StaticValues.HomeUrl);
        }

        int itemsCount = 0;
        void ListViewMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            sender = null;
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The check image's visibility is the current state: visible means notifications are
            // on, so a tap switches them off, and otherwise on.
            if (imgChecked.IsVisible)
            {
                frameBox.IsVisible = true;
                imgChecked.IsVisible = false;
                Application.Current.Properties["Notification"] = "false";
                isNotification = false;
                // The screen and the stored value are switched before the server answers; the task
                // is not awaited, so this handler returns at once and any rollback happens later.
                NotificationEnabledDisabled(isNotification);
            }
            else
            {
                frameBox.IsVisible = false;
                imgChecked.IsVisible = true;
                Application.Current.Properties["Notification"] = "true";
                isNotification = true;
                NotificationEnabledDisabled(isNotification);
            }
        }

        private void SoundTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Same optimistic flip as the notification toggle, with the alarm timer row shown or
            // hidden together with the sound check.
            if (imgCheckedSound.IsVisible)
            {
                stkAlarmTimer.IsVisible = false;
                frameBoxSound.IsVisible = true;
                imgCheckedSound.IsVisible = false;
                Application.Current.Properties["NotificationSound"] = "false";
                isSoundEnabled = false;
                SoundEnabledDisabled(isSoundEnabled);
            }
            else
            {
                stkAlarmTimer.IsVisible = true;
                frameBoxSound.IsVisible = false;
                imgCheckedSound.IsVisible = true;
                Application.Current.Properties["NotificationSound"] = "true";
                isSoundEnabled = true;
                SoundEnabledDisabled(isSoundEnabled);
            }
        }

        /// <summary>
        /// Picks the 2 option; the server must accept the new count with the current notification
        /// and sound flags before the check moves to this frame.
        /// </summary>
        private async void Frame1TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                activity.IsRunning = true;
                activity.IsVisible = true;
                // On a false answer nothing on screen changes and the previous choice stays
                // checked.
                if (await ApiServices.SaveFCMTokenToServer(Convert.ToString(Application.Current.Properties["FCMToken"]),isNotification,isSoundEnabled,2))
                {
                    frame1.IsVisible = false;
                    imgChecked1.IsVisible = true;
                    frame2.IsVisible = true;
                    imgChecked2.IsVisible = false;
                    frame3.IsVisible = true;
                    imgChecked3.IsVisible = false;
                    timerCount = 2;
                    // Saved both through the platform ISharedPref service and in StaticValues,
                    // which the constructor reads to restore the check on a new MenuPage.
                    DependencyService.Get<ISharedPref>().TimerCount("2");
                    StaticValues.TimerCountdown = 2;
                }
                activity.IsRunning = false;
                activity.IsVisible = false;

            }
            catch (Exception)
            {
                // The exception path hides the spinner too, so a failed request does not leave it
                // running.
                activity.IsRunning = false;
                activity.IsVisible = false;
                
            }

        }

        /// <summary>
        /// Same flow as the first frame for the 3 option: frame2 gets the check, and frames 1 and 3
        /// get their empty boxes back.
        /// </summary>
        private async void Frame2TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                activity.IsRunning = true;
                activity.IsVisible = true;
                if (await ApiServices.SaveFCMTokenToServer(Convert.ToString(Application.Current.Properties["FCMToken"]), isNotification, isSoundEnabled,3))
                {
                    frame1.IsVisible = true;
                    imgChecked1.IsVisible = false;
                    frame2.IsVisible = false;
                    imgChecked2.IsVisible = true;
                    frame3.IsVisible = true;
                    imgChecked3.IsVisible = false;
                    timerCount = 3;
                    DependencyService.Get<ISharedPref>().TimerCount("3");
                    StaticValues.TimerCountdown = 3;
                }
                activity.IsRunning = false;
                activity.IsVisible = false;
            }
            catch (Exception)
            {
                activity.IsRunning = false;
                activity.IsVisible = false;
            }
        }

        /// <summary>
        /// Same flow for the 5 option, which is the value sent, saved and kept in timerCount.
        /// </summary>
        private async void Frame3TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                activity.IsRunning = true;
                activity.IsVisible = true;
                if (await ApiServices.SaveFCMTokenToServer(Convert.ToString(Application.Current.Properties["FCMToken"]), isNotification, isSoundEnabled,5))
                {
                    frame1.IsVisible = true;
                    imgChecked1.IsVisible = false;
                    frame2.IsVisible = true;
                    imgChecked2.IsVisible = false;
                    frame3.IsVisible = false;
                    imgChecked3.IsVisible = true;
                    timerCount = 5;
                    DependencyService.Get<ISharedPref>().TimerCount("5");
                    StaticValues.TimerCountdown = 5;
                }
                activity.IsRunning = false;
                activity.IsVisible = false;
            }
            catch (Exception)
            {
                activity.IsRunning = false;
                activity.IsVisible = false;
            }
        }
        /// <summary>
        /// This is the rollback when the server refuses. The frame's visibility is set to
        /// isEnabled, which shows the opposite of the attempted state, and the opposite value is
        /// stored and kept in isNotification.
        /// </summary>
        public async Task NotificationEnabledDisabled(bool isEnabled)
        {
			try
			{
                // Example: with notifications on, a tap passes isEnabled as false and false is
                // sent; if the server answers false, frameBox hides, the check shows, "True" is
                // stored and isNotification returns to true.
                if (!await ApiServices.SaveFCMTokenToServer(Convert.ToString(Application.Current.Properties["FCMToken"]), isEnabled, isSoundEnabled, timerCount))
                {
                    frameBox.IsVisible = isEnabled;
                    imgChecked.IsVisible = !isEnabled;
                    Application.Current.Properties["Notification"] = Convert.ToString(!isEnabled);
                    isNotification = !isEnabled;
                }
			}
			catch (Exception)
			{
			}
		}
        /// <summary>
        /// The parameter hides the field of the same name, so the attempted value is what gets
        /// sent. On refusal, the box, the stored value, the field and the timer row revert.
        /// </summary>
        public async Task SoundEnabledDisabled(bool isSoundEnabled)
        {
            try
            {
                // isNotification and timerCount are read from the fields, so the request carries
                // the full set of settings, not just the sound flag.
                if (!await ApiServices.SaveFCMTokenToServer(Convert.ToString(Application.Current.Properties["FCMToken"]), isNotification, isSoundEnabled, timerCount))
                {
                    frameBoxSound.IsVisible = isSoundEnabled;
                    imgCheckedSound.IsVisible = !isSoundEnabled;
                    Application.Current.Properties["NotificationSound"] = Convert.ToString(!isSoundEnabled);
                    this.isSoundEnabled = !isSoundEnabled;
                    // Uses the parameter, so the timer row returns to the visibility it had before
                    // the tap.
                    stkAlarmTimer.IsVisible = !isSoundEnabled;
                }
            }
            catch (Exception)
            {
            }
        }

        private async void LockTapped_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Opens LockChooser modally on the navigation stack of the application's current
                // main page.
                await Application.Current.MainPage.Navigation.PushModalAsync(new LockChooser());
            }
            catch (Exception)
            {
            }
        }

/// <summary>
/// Subscribers receive the home URL as a plain string.
/// </summary>
public delegate void UrlDelegate(string url);
public static event UrlDelegate UpdateUrlEvent;
private MainPage RootPage { get => Application.Current.MainPage as MainPage; }
/// <summary>
/// Static, so a single collection is shared by every MenuPage instance.
/// </summary>
public static ObservableCollection<HomeMenuItem> menuItems = new ObservableCollection<HomeMenuItem>();
    }
}
