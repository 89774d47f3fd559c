/*
 * Holds one static shared-preferences reference for Android code to share.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PriteTo.Services;
using static Android.Provider.Telephony;

namespace PriteTo.Droid.Utility
{
    public class Utility
    {
        /// <summary>
        /// Set by SharedPerTimerCount.TimerCount on each call.
        /// </summary>
        public static ISharedPreferences sharedPreferences { get; set; }
    }
}
