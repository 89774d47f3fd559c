/*
 * Shows a Xamarin.Forms page with a web view and a pop-up menu that the toolbar toggles, offering
 * exit and share actions. Links for stores, mail, phone, WhatsApp and SMS are handed to the
 * platform IShare service, and their in-view navigation is cancelled. Each finished navigation is
 * added to the shared StaticValues.UrlVisitedList, and VM.IsBusy is set when navigation starts and
 * cleared when it ends or is cancelled.
 */
using System;
using System.Linq;
using PriteTo.Helpers;
using PriteTo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriteTo.ViewModels;

namespace PriteTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewWebSource : ContentPage
    {
        AbsoluteLayout overlay = new AbsoluteLayout();
        #region Con/Destructors and Inherited..
        public ViewWebSource()
        {
            InitializeComponent();

            // The menu starts hidden; only the toolbar item opens it.
            exitMenuGrid.IsVisible = false;
        }
        protected override void OnAppearing()
        {
        }
        #endregion

        #region Menu Handing..
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (exitMenuGrid.IsVisible==false)
            {
                exitMenuGrid.IsVisible=true;
            }
            else
            {
                exitMenuGrid.IsVisible=false;            
            }
         
        }

        /// <summary>
        /// Any tap routed to this recognizer closes the menu.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            exitMenuGrid.IsVisible=false;
        }

        private void ExitTapped_Tapped(object sender, EventArgs e)
        {
            try
            {
                exitMenuGrid.IsVisible=false;
                DependencyService.Get<ICloseApplication>().CloseApp();
            }
            catch (Exception ex)
            {

            }

        }


        private async void ShareTapped_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The menu is hidden before the await, so it closes even if fetching the URL
                // fails.
                exitMenuGrid.IsVisible=false;
                string url = await ApiServices.PlayStoreUrl();
                DependencyService.Get<IShare>().Show("Play Store Link", url);
            }
            catch (Exception ex)
            {

            }

        }

        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                var url = e.Url;
                VM.IsBusy = true;
                if (url.StartsWith("market://details?id=") ||
                    url.StartsWith("https://play.google.com/store/apps/details?id=") ||
                    url.StartsWith("mailto:") ||
                    url.StartsWith("tel:") ||
                    url.StartsWith("https://chat.whatsapp.com/") ||
                    url.StartsWith("whatsapp://send?text=") ||
                    url.Contains("package=com.whatsapp") ||
                    url.StartsWith("sms:?body=")
                    )
                {
                    // Launch External App.
                    DependencyService.Get<IShare>().ShareWithApp(url, "");
                    // This is set before any await. In an async void handler, only the synchronous
                    // part runs before the web view reads Cancel.
                    e.Cancel = true;
                    // Cancelled navigations clear the busy flag here.
                    VM.IsBusy = false;
                }
            }
            catch (Exception e2)
            {
            }
        }
        #endregion
        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // The check keeps each URL in the shared list only once.
            if (StaticValues.UrlVisitedList.Contains(e.Url)==false)
            {
                StaticValues.UrlVisitedList.Add(e.Url);
            }
            VM.IsBusy = false;
        }
    }
}
