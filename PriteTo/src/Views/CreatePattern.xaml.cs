/*
 * Xamarin.Forms page that either records a new unlock pattern in two passes or, when built with
 * isCreate false, checks a drawn pattern against Application.Current.Properties["PasswordValue"].
 * In create mode, completing a gesture only enables Done. BtnDone_Clicked then uses the button's
 * text and isFirstPin to decide whether to capture the first pattern or compare the confirmation.
 * A match saves the type and value and replaces MainPage. In unlock mode the completion handler
 * compares directly and either opens MainPage or clears the view.
 */
using PriteTo.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriteTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePattern : ContentPage
    {
        /// <summary>
        /// Set once the first pattern is captured and never reset, so a failed confirmation keeps
        /// the first pattern.
        /// </summary>
        private bool isFirstPin = false;
        private bool isSecondPin = false;
        private string pinFirst = "";
        private string pinSecond = "";
        private bool isCreateTrue = false;
        public CreatePattern(bool isCreate)
        {
            InitializeComponent();
            isCreateTrue = isCreate;
            // Done stays disabled until the gesture view reports a completed pattern.
            BtnDone.IsEnabled = false;
            BtnDone.TextColor = Color.Gray;
            imglogo.IsVisible = false;
            imgarrow.IsVisible = false;
            GridForgotPassword.IsVisible = false;
            // Unlock mode hides Cancel and Done because checking happens on gesture completion,
            // and shows the forgot-password area instead.
            if (!isCreateTrue)
            {
                BtnCancel.IsVisible = false;
                BtnDone.IsVisible = false;
                LabelEnterPin.Text = "Draw pattern";
                imglogo.IsVisible = true;
                imgarrow.IsVisible = true;
                GridForgotPassword.IsVisible = true;
            }

        }

        private void MyGesturePatternView_OnGesturePatternCompleted(object sender, FaulandCc.XF.GesturePatternView.GesturePatternCompletedEventArgs e)
        {
            try
            {
                if (isCreateTrue)
                {
                    BtnDone.IsEnabled = true;
                    BtnDone.TextColor = Color.Black;
                }
                else
                {
                    // A length difference is handled exactly like a content mismatch. If no
                    // PasswordValue is stored, the indexer throws and the empty catch makes the
                    // gesture do nothing.
                    if (MyGesturePatternView.GesturePatternValue.Length == Application.Current.Properties["PasswordValue"].ToString().Length)
                    {
                        if (MyGesturePatternView.GesturePatternValue.Equals(Application.Current.Properties["PasswordValue"].ToString()))
                        {
                            Application.Current.MainPage = new MainPage();
                        }
                        else
                        {
                            LabelEnterPin.Text = "Wrong pattern";
                            // Both the drawing and the stored value are cleared so the next
                            // attempt starts from an empty pattern.
                            MyGesturePatternView.Clear();
                            MyGesturePatternView.GesturePatternValue = "";
                        }
                    }
                    else
                    {
                        LabelEnterPin.Text = "Wrong pattern";
                        MyGesturePatternView.Clear();
                        MyGesturePatternView.GesturePatternValue = "";
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        private async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void BtnDone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The button text acts as the step marker: after the first capture it becomes
                // "Ok", so any text other than "Continue" means the confirmation step.
                if (BtnDone.Text.Equals("Continue"))
                {
                    if (!isFirstPin)
                    {
                        pinFirst = MyGesturePatternView.GesturePatternValue;
                        LabelEnterPin.Text = "Confirm your pattern.";
                        MyGesturePatternView.Clear();
                        MyGesturePatternView.GesturePatternValue = "";
                        isFirstPin = true;
                        // Re-disables Done so the confirmation cannot be submitted until a second
                        // gesture completes.
                        BtnDone.IsEnabled = false;
                        BtnDone.TextColor = Color.Gray;
                        BtnDone.Text = "Ok";
                    }
                }
                else
                {
                    // On a mismatch, pinFirst is kept and the text stays "Ok", so the user redraws
                    // only the confirmation.
                    pinSecond = MyGesturePatternView.GesturePatternValue;
                    if (pinFirst.Equals(pinSecond))
                    {
                        Application.Current.Properties["PasswordType"] = "pattern";
                        Application.Current.Properties["PasswordValue"] = pinSecond;
                        Application.Current.MainPage = new MainPage();
                    }
                    else
                    {
                        LabelEnterPin.Text = "Confirm pattern does not match.";
                        MyGesturePatternView.Clear();
                        MyGesturePatternView.GesturePatternValue = "";
                        BtnDone.IsEnabled = false;
                        BtnDone.TextColor = Color.Gray;
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        private void MyGesturePatternView_TouchPointTouched(object sender, FaulandCc.XF.GesturePatternView.TouchPointTouchedEventArgs e)
        {
            // Clears the error prompt as soon as the user starts a new attempt.
            if (LabelEnterPin.Text.Equals("Wrong pattern"))
            {
                LabelEnterPin.Text = "Draw pattern";
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any failure resolving or calling the platform close service is swallowed, so the
                // tap then does nothing.
                DependencyService.Get<ICloseApplication>().CloseApp();
            }
            catch (Exception)
            {
            }
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            try
            {
                // Shows a long toast-style alert, in English and Hindi, telling the user to
                // reinstall the app.
                DependencyService.Get<IMessage>().LongAlert("Please uninstall the application from your phone and reinstall the application from Play Store. कृपया अपने फोन से एप्लिकेशन को अनइंस्टॉल करें और एप्लिकेशन को Play Store से पुनर्स्थापित करें।");
            }
            catch (Exception)
            {
            }
        }
    }
}
