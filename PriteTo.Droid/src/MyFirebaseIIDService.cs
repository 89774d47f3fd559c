/*
 * Reacts to a Firebase instance ID refresh by storing the new token in the Forms application
 * properties under "FCMToken" and sending it to the server. The server result is recorded under
 * "IsFCMSaved". The upload runs as async void, so OnTokenRefresh returns before it finishes; an
 * exception leaves IsFCMSaved as it was.
 */
using System;

using Android.App;
using Android.Util;
using Firebase.Iid;
using PriteTo.Services;
using Xamarin.Forms;

namespace PriteTo.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;

            Android.Util.Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }

        private async void SendRegistrationToServer(string token)
        {
            try
            {
                Xamarin.Forms.Application.Current.Properties["FCMToken"] = token;
                bool status =await ApiServices.SaveFCMTokenToServer(token, true, false, 2);
                if (status)
                {
                    Xamarin.Forms.Application.Current.Properties["IsFCMSaved"] = true;
                }
                else
                {
                    Xamarin.Forms.Application.Current.Properties["IsFCMSaved"] = false;
                }
            }
            catch(Exception ex)
            {

            }
        }
    }
}
