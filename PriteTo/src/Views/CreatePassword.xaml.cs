/*
 * A page that either creates a password in two steps (type it, then confirm it) or checks a typed
 * password against the stored one, chosen by the constructor flag for the page's lifetime. In
 * create mode, TextChanged only checks the length and turns the Done button on or off.
 * BtnDone_Clicked keeps the first entry, changes the button text to "Ok", and then compares the
 * second entry with the first. Only when they match are the type and value saved in
 * Application.Current.Properties and the main page replaced. In check mode there is no button:
 * TextChanged compares against the stored "PasswordValue" as the user types.
 */
using System;
using PriteTo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriteTo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreatePassword : ContentPage
	{
        /// <summary>
        /// Set once the first entry is captured; it picks the label wording and marks the confirm
        /// step.
        /// </summary>
        bool isFirstPin;
        bool isSecondPin;
        bool isCreateTrue;

        string pinFirst ="";
        string pinSecond = "";

        public CreatePassword (bool isCreate)
		{
			InitializeComponent ();
            isCreateTrue = isCreate;

            BtnDone.IsEnabled = false;
            BtnDone.TextColor = Color.Gray;

            imglogo.IsVisible = false;
            imgarrow.IsVisible = false;
            GridForgotPassword.IsVisible = false;

            // Check mode hides Cancel and Done because a match is detected while typing, and it
            // shows the forgot-password grid.
            if (!isCreateTrue)
            {
                BtnCancel.IsVisible = false;
                BtnDone.IsVisible = false;

                LabelEnterPin.Text = "Enter password";

                imglogo.IsVisible = true;
                imgarrow.IsVisible = true;
                GridForgotPassword.IsVisible = true;

            }
        }

        private void EntryPin_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if(isCreateTrue)
                {
                    // Accepted lengths are 4 to 12. For example, 3 characters or 13 characters
                    // leave Done disabled, while 4 or 12 enable it.
                    if (EntryPin.Text.Length < 4)
                    {
                        LabelEnterPin.Text = "Password must be aleast 4 digits";
                        BtnDone.IsEnabled = false;
                        BtnDone.TextColor = Color.Gray;
                    }
                    else if (EntryPin.Text.Length >= 4 && EntryPin.Text.Length <= 12)
                    {
                        if (!isFirstPin)
                        {
                            LabelEnterPin.Text = "Tap continue when finished";
                        }
                        else
                        {
                            LabelEnterPin.Text = "Tap ok when finished";
                        }
                        BtnDone.IsEnabled = true;
                        BtnDone.TextColor = Color.Black;
                    }
                    else if (EntryPin.Text.Length > 12)
                    {
                        LabelEnterPin.Text = "Password must be fewer than 13 digits";
                        BtnDone.IsEnabled = false;
                        BtnDone.TextColor = Color.Gray;
                    }
                }
                else
                {                    

                    // The entry emptied after a wrong password keeps that message until typing starts.
                    if (EntryPin.Text.Length > 0)
                        LabelEnterPin.Text = "Enter password";

                    // The comparison runs only when the length reaches the stored length. With a
                    // stored "1234", the fourth character triggers the check. If no value is
                    // stored, the lookup throws and the empty catch ignores it.
                    if(EntryPin.Text.Length == Application.Current.Properties["PasswordValue"].ToString().Length)
                    {
                        if(EntryPin.Text.Equals(Application.Current.Properties["PasswordValue"].ToString()))
                        {
                            Application.Current.MainPage = new MainPage();
                        }
                        else
                        {
                            LabelEnterPin.Text = "Wrong password";
                            // Clearing the entry raises TextChanged again with length 0, which
                            // leaves "Wrong password" in place.
                            EntryPin.Text = "";
                        }
                    }

                    
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Closes this page by popping it from the modal stack of the current main page.
        /// </summary>
        async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        void BtnDone_Clicked(object sender, EventArgs e)
        {
            try
            {
                if(BtnDone.Text.Equals("Continue"))
                {
                    if (!isFirstPin)
                    {
                        pinFirst = EntryPin.Text;

                        // Cleared first: clearing the entry raises TextChanged, which sets the label.
                        EntryPin.Text = "";

                        LabelEnterPin.Text = "Confirm your password.";

                        isFirstPin = true;
                        BtnDone.IsEnabled = false;
                        BtnDone.TextColor = Color.Gray;
                        BtnDone.Text = "Ok";
                    }
                }
                else
                {
                    // A mismatch keeps pinFirst and does not clear the entry, so the user edits
                    // the confirmation and TextChanged enables Done again.
                    pinSecond = EntryPin.Text;

                    if (pinFirst.Equals(pinSecond))
                    {

                        // These are the values that check mode reads back when comparing.
                        Application.Current.Properties["PasswordType"] = "password";
                        Application.Current.Properties["PasswordValue"] = pinSecond;

                        Application.Current.MainPage = new MainPage();
                    }
                    else
                    {
                        LabelEnterPin.Text = "Confirm password does not match.";
                        BtnDone.IsEnabled = false;
                        BtnDone.TextColor = Color.Gray;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Closes the app through the platform service, and any failure is silently
                // ignored.
                DependencyService.Get<ICloseApplication>().CloseApp();
            }
            catch (Exception)
            {
            }
        }

        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            try
            {

                // The forgot-password tap only shows this bilingual advice to reinstall; no stored
                // password is reset here.
                DependencyService.Get<IMessage>().LongAlert("Please uninstall the application from your phone and reinstall the application from Play Store. "
                    + "कृपया अपने फोन से एप्लिकेशन को अनइंस्टॉल करें और एप्लिकेशन को Play Store से पुनर्स्थापित करें।");
            }
            catch (Exception)
            {
            }
        }
    }
}
