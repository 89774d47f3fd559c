/*
 * A collapsible menu section: the constructor shows a header image and title, keeps only active
 * items from the given list, and starts with that list hidden. One tap handler toggles the list's
 * visibility, using an arrow image's rotation as the open state. Tapping an item, or tapping the
 * header when no active items exist, resets the shared visited-URL list, raises the static
 * UpdateUrlEvent with a link, then raises HideMenuPageEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using PriteTo.Models;
using Xamarin.Forms.Xaml;

namespace PriteTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuItemsListView : ContentView
    {
        string link;

        public delegate void HideMenuPageDelegate();
        /// <summary>
        /// Static, so every instance raises to the same subscribers; both events are invoked
        /// without a null check, so a missing subscriber throws into the surrounding catch.
        /// </summary>
        public static event HideMenuPageDelegate HideMenuPageEvent;

        public delegate void UrlDelegate(string url);
        public static event UrlDelegate UpdateUrlEvent;

        List<MobileMenu> mainList = new List<MobileMenu>();

        public MenuItemsListView(string headerName, string headerImage, string url, List<MobileMenu> list)
        {
            InitializeComponent();

            try
            {
                imgHeader.Source = headerImage;
                lblHeader.Text = headerName;
                link = url;

                List<MobileMenu> filteredList = new List<MobileMenu>();

                // A null list leaves filteredList empty, which hides the arrow and makes the
                // header tap send the header link instead.
                if (list!=null)
                {
                    foreach (MobileMenu item in list)
                    {
                        if (item.is_active)
                        {
                            filteredList.Add(item);
                        }
                    }
                }

                ListViewMenu.ItemSelected += (sender, e) => 
                {
                    // Clearing the selection lets the same row be tapped again without staying
                    // highlighted.
                    ListViewMenu.SelectedItem = null;
                };

                mainList = filteredList;
                ListViewMenu.ItemsSource = filteredList;

                if (filteredList.Count > 0)
                {
                    imgArrow.IsVisible = true;
                }
                else
                {
                    imgArrow.IsVisible = false;
                }

                ListViewMenu.IsVisible = false;
            }
            catch (Exception ex)
            {
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Rotation at or below zero counts as collapsed; turning it to 90 over 50 ms marks the
            // list as open.
            if (imgArrow.Rotation <= 0)
            {
                await imgArrow.RotateTo(90, 50, Easing.Linear);
                ListViewMenu.IsVisible = true;
            }
            else
            {
                await imgArrow.RotateTo(0, 50, Easing.Linear);
                ListViewMenu.IsVisible = false;
            }
        }

        void ListViewMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                Helpers.StaticValues.UrlVisitedList = new List<string>();
                // Finds the tapped item in mainList by Equals and sends its menu_link; with no
                // match, the access on the null default throws and is swallowed.
                UpdateUrlEvent(mainList.Where(o => o.Equals(e.Item)).ElementAtOrDefault(0).menu_link);
                HideMenuPageEvent();
            }
            catch (Exception ex)
            {
            }
        }

        void GridHeader_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The header only sends its own link for a section with no active items.
                if (mainList.Count <= 0)
                {
                    Helpers.StaticValues.UrlVisitedList = new List<string>();
                    UpdateUrlEvent(link);
                    HideMenuPageEvent();
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
