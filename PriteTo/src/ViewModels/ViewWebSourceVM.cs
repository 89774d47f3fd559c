using FaulandCc.XF.GesturePatternView;
using PriteTo.Helpers;
using PriteTo.Services;
using PriteTo.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PriteTo.ViewModels
{
    /// <summary>
    /// View model for the web page. It holds the current URL and the busy flag, and starts home and
    /// menu loading when it is created.
    /// </summary>
    public class ViewWebSourceVM : INotifyUI
    {
        public delegate void HomeUrlUpdate();
        public delegate void StackMainBinding(string headerName,string headerImage,string url, List<Models.MobileMenu> list);

        public static event HomeUrlUpdate HomeUrlUpdateEvent;
        public static event StackMainBinding StackMainBindingEvent;

        // The view model of the page on screen; only it takes the back press.
        private static ViewWebSourceVM current;
        
        private string url;
        public string Url
        {
            get { return url; }
            set { url = value; OnPropertyChanged(nameof(Url)); }
        }
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value;OnPropertyChanged(nameof(IsBusy)); }
        }

        /// <summary>
        /// The visited list is reset here, so back history from an earlier instance is dropped.
        /// IsBusy starts true and is cleared by HomeUrl through IStopLoader.
        /// </summary>
        public ViewWebSourceVM()
        {
            StaticValues.UrlVisitedList = new List<string>();
            IsBusy = true;
            MenuPage.UpdateUrlEvent += MenuPage_UpdateUrlEvent;
            StopLoader.StopLoadingIndicatorEvent += StopLoader_StopLoadingIndicatorEvent;
            MenuItemsListView.UpdateUrlEvent += MenuPage_UpdateUrlEvent;
            HomeUrl();
            current = this;
            UpdateUrlOnBackPressed();
        }
        private void StopLoader_StopLoadingIndicatorEvent(bool isBusy)
        {
            IsBusy = isBusy;
        }

        /// <summary>
        /// Callers cannot await this. Any exception lands in the catch, which still stops the
        /// loader, so IsBusy does not stay true.
        /// </summary>
        public async static void HomeUrl()
        {
            try
            {
                // The token upload is tried on every call until IsFCMSaved is true. With no flag
                // stored yet, one attempt is made if a token exists.
                if (Application.Current.Properties.Keys.Contains("IsFCMSaved"))
                {
                    if (!Convert.ToBoolean(Application.Current.Properties["IsFCMSaved"]) && Application.Current.Properties.Keys.Contains("FCMToken"))
                    {
                        if (await ApiServices.SaveFCMTokenToServer(Convert.ToString(Application.Current.Properties["FCMToken"]), true, false, 2))
                            Application.Current.Properties["IsFCMSaved"] = true;
                        else
                            Application.Current.Properties["IsFCMSaved"] = false;
                    }
                }
                else
                {
                    if (Application.Current.Properties.Keys.Contains("FCMToken"))
                    {
                        if (await ApiServices.SaveFCMTokenToServer(Convert.ToString(Application.Current.Properties["FCMToken"]), true, false, 2))
                            Application.Current.Properties["IsFCMSaved"] = true;
                        else
                            Application.Current.Properties["IsFCMSaved"] = false;
                    }
                }
                
                // The notification link opens outside the app once and is then cleared, so a later
                // call does not open it again. Text that is no absolute URI, such as a whole body
                // with no comma, is not opened.
                if (!string.IsNullOrEmpty(StaticValues.NotificationLink) && StaticValues.NotificationLink.Contains("http"))
                {
                    if (System.Uri.TryCreate(StaticValues.NotificationLink, System.UriKind.Absolute, out var link))
                        Device.OpenUri(link);
                    StaticValues.NotificationLink = "";
                }
                var item = new Models.MobileMenu() { id = 4, main_menu_id = 0, image = "http://portal.example/superadmin/images/3.png",
                    menu_name = "Home", menu_link = "https://www.portal.example/forum.php" };

                // The home entry is built locally and published before the menu request, so the
                // home page can load without waiting for the API.
                StaticValues.HomeUrl = item.menu_link;
                StaticValues.HomeUrlImage = item.image;
                // Both events are invoked without a null check, so handlers must be attached
                // before HomeUrl runs.
                HomeUrlUpdateEvent.Invoke();
                StackMainBindingEvent.Invoke(item.menu_name, item.image, item.menu_link,null);
                // A null result leaves only the home entry. Inactive entries are skipped, and each
                // active one passes its sub-menus along.
                StaticValues.UrlLists = await ApiServices.GetLinks();
                if (StaticValues.UrlLists != null)
                {
                    foreach (var list in StaticValues.UrlLists)
                    {
                        if (list.is_active == true)
                            StackMainBindingEvent.Invoke(list.menu_name, list.image, list.menu_link,list.MobileMenus);

                    }
                }
                DependencyService.Get<Services.IStopLoader>().StopLoader(false);
            }
            catch (Exception ex)
            {
                DependencyService.Get<Services.IStopLoader>().StopLoader(false);
            }
        }
        private void MenuPage_UpdateUrlEvent(string url)
        {
            Url = url;
        }

        /// <summary>
        /// The callback polls every 100 ms until a newer view model replaces this one. Example:
        /// [A, B, C] drops C and loads B. With one entry or none nothing loads; either way
        /// IsBackPressed is cleared.
        /// </summary>
        public void UpdateUrlOnBackPressed()
        {
            try
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                {
                    if (current != this)
                        return false;
                    if (StaticValues.IsBackPressed)
                    {
                        if (StaticValues.UrlVisitedList.Count > 1)
                        {
                            StaticValues.UrlVisitedList.RemoveAt(StaticValues.UrlVisitedList.Count - 1);
                            MenuPage_UpdateUrlEvent(StaticValues.UrlVisitedList[StaticValues.UrlVisitedList.Count - 1]);
                        }
                        StaticValues.IsBackPressed = false;
                    }
                    return true;
                });
            }
            catch (Exception ex)
            {
            }
        }
    }
}
