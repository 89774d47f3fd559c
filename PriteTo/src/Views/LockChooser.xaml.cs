/*
 * Lists three lock types in a picker and, when one is picked, opens that type's creation page
 * modally over the app's main page. OnAppearing clears the selection whenever the page shows
 * again, and a tap gesture pops the top modal page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PriteTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockChooser : ContentPage
    {
        public LockChooser()
        {
            InitializeComponent();
            // The order of these entries sets the indexes 0, 1 and 2 that the selection handler
            // checks.
            var types = new List<String>();
            types.Add("PIN");
            types.Add("PASSWORD");
            types.Add("PATTERN");

            picker.ItemsSource = types;

        }
 
        protected override void OnAppearing()
        {
            // Clearing the selection lets the same entry be picked again after returning. The
            // resulting change event with index -1 matches no branch.
            picker.SelectedIndex = -1;
            base.OnAppearing();
        }

        async void picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (picker.SelectedIndex == 0)
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new CreatePin(true));
                }

                else  if (picker.SelectedIndex == 1)
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new CreatePassword(true));
                }

                else if (picker.SelectedIndex == 2)
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new CreatePattern(true));
                }
            }

            catch (Exception)
            {

            }
        }
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }


    }
}
