/*
 * Saves a timer count string under the key "Count" in the private "TimerCount" preferences file.
 * It also stores that preferences object in the shared static on Utility.
 */
using Android.App;
using Android.Content;
using PriteTo.Services;

[assembly: Xamarin.Forms.Dependency(typeof(PriteTo.Droid.Services.SharedPerTimerCount))]

namespace PriteTo.Droid.Services
{
    public class SharedPerTimerCount : ISharedPref
    {
        public void TimerCount(string count)
        {
            PriteTo.Droid.Utility.Utility.sharedPreferences = Application.Context.GetSharedPreferences("TimerCount", FileCreationMode.Private);

            // Apply commits the change in memory and writes it to disk in the background.
            var editor = PriteTo.Droid.Utility.Utility.sharedPreferences.Edit();
            editor.PutString("Count", count);
            editor.Apply();
        }
    }
}
