/*
 * Shows a message as a long Android toast for the shared code's IMessage, registered with
 * Xamarin.Forms' DependencyService by the assembly attribute.
 */
using Android.App;
using Android.Widget;
using PriteTo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(PriteTo.Droid.Services.MessageAndroid))]

namespace PriteTo.Droid.Services
{
    public class MessageAndroid : IMessage
    {
        public void LongAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Long).Show();
        }
    }
}
