using System;
using PriteTo.Helpers;
using PriteTo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriteTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Without a secure lock screen on the device the app only asks for one; otherwise a saved
        /// lock is asked for before MainPage opens.
        /// </summary>
        public App()
        {
            InitializeComponent();

            if (!StaticValues.IsKeyGuardSecure)
            {
                MainPage = new PasswordNotRegistered();
                return;
            }
            Properties.TryGetValue("PasswordType", out object passwordType);
            switch (Convert.ToString(passwordType))
            {
                case "pin":
                    MainPage = new CreatePin(false);
                    break;
                case "password":
                    MainPage = new CreatePassword(false);
                    break;
                case "pattern":
                    MainPage = new CreatePattern(false);
                    break;
                default:
                    MainPage = new MainPage();
                    break;
            }
        }
    }
}
