/*
 * Opens the system security settings screen, then finishes the main activity so the app closes
 * behind it.
 */
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(PriteTo.Droid.Services.SettingsServiceAndroid))]
namespace PriteTo.Droid.Services
{
    using Android.Content;
    using PriteTo.Services;    

    public class SettingsServiceAndroid : ISettingsService
    {
        public async void OpenSettings()
        {
            // Uses an action string for the security settings page rather than a package name.
            Xamarin.Forms.Forms.Context.StartActivity(new Intent("android.settings.SECURITY_SETTINGS"));

            MainActivity.MyActivity.Finish();
        }
    }
}
