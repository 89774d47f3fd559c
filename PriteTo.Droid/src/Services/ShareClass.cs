/*
 * Sends a link-like string to the matching Android app, or shares text through the system chooser.
 * ShareWithApp checks prefixes in a fixed order: SMS body, WhatsApp send, WhatsApp group invite,
 * tel, mailto, then store page. It builds one intent for the first prefix that matches, and a
 * string matching none of them does nothing. Every activity is started from the application
 * context, so each intent carries the new-task flag. Most failures end in a short toast.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PriteTo.Droid.Services;
using PriteTo.Services;
using Xamarin.Forms;
using Java.Net;
using static Android.Provider.Telephony;
using Android.Net;
using Android.Content.PM;

[assembly: Dependency(typeof(ShareClass))]

namespace PriteTo.Droid.Services
{
    public class ShareClass : Activity, IShare
    {
        /// <summary>
        /// Application context used to start every activity; ShareWithApp reads it again on each
        /// call.
        /// </summary>
        private Context _context;

        public ShareClass()
        {
            _context = Android.App.Application.Context;            
        }

        public void ShareWithApp(string packageName, string message)
        {
            _context = Android.App.Application.Context;

            try
            {
                // Everything after the first "=" is URL-decoded into sms_body, so
                // "sms:?body=Hi%20there" sends "Hi there"; the bare "sms:" data lets the system
                // pick the messaging app.
                if (packageName.StartsWith("sms:?body="))
                {
                    try
                    {
                        var smsIntent = new Intent(Intent.ActionView);
                        var smsBody = URLDecoder.Decode(packageName.Substring(packageName.IndexOf("=") + 1), "UTF-8");
                        smsIntent.SetData(Android.Net.Uri.Parse("sms:"));
                        smsIntent.PutExtra("sms_body", smsBody);

                        // A non-activity context can only start an activity with the new-task
                        // flag.
                        smsIntent.SetFlags(ActivityFlags.NewTask);
                        _context.StartActivity(smsIntent);
                        return;
                    }
                    catch (Exception e)
                    {
                        Toast.MakeText(_context, "App not found.", ToastLength.Short).Show();
                        return;
                    }
                }

                if (packageName.StartsWith("whatsapp://send?text=") || packageName.Contains("package=com.whatsapp"))
                {
                    try
                    {                        
                        string decodedText = packageName;

                        if (packageName.StartsWith("whatsapp://send?text="))
                        {
                            decodedText = URLDecoder.Decode(packageName.Substring(packageName.IndexOf("=") + 1), "UTF-8");
                        }
                        // GetLaunchIntentForPackage returns null when WhatsApp is not installed,
                        // so the next call throws and the outer catch shows "WhatsApp not found".
                        var waIntent = Application.Context.PackageManager.GetLaunchIntentForPackage("com.whatsapp");
                        waIntent.SetType("text/plain");
                        waIntent.SetAction(Intent.ActionSend);
                        string waphone = "";

                        if (packageName.ToLower().Contains("phone="))
                        {
                            waphone = decodedText.Substring(decodedText.IndexOf("=") + 1);
                            waphone = waphone.Replace("+", "").Replace(" ", "");                            
                            waIntent.PutExtra("jid", waphone + "@s.whatsapp.net");
                            // Keeps only the message part before "&phone=".
                            decodedText = decodedText.Substring(0, decodedText.IndexOf("&phone="));
                            waIntent.PutExtra(Intent.ExtraText, decodedText);
                        }
                        else
                        {
                            waIntent.PutExtra(Intent.ExtraText, decodedText);
                        }

                        try
                        {
                            waIntent.SetFlags(ActivityFlags.NewTask);
                            _context.StartActivity(waIntent);
                        }
                        catch (Exception e)
                        {                            
                            // If the first launch fails, this retries on the WhatsApp Business
                            // package; a second failure reaches the catch that shows "WhatsApp not
                            // found".
                            waIntent.SetPackage("com.whatsapp.w4b");
                            _context.StartActivity(waIntent);
                        }

                        return;
                    }
                    catch (Exception e)
                    {
                        Toast.MakeText(_context, "WhatsApp not found", ToastLength.Short).Show();
                        return;
                    }
                }

                // This only opens WhatsApp with the view action; the invite URL itself is not
                // attached to the intent.
                if (packageName.StartsWith("https://chat.whatsapp.com/"))
                {
                    Intent itemInvite = Application.Context.PackageManager.GetLaunchIntentForPackage("com.whatsapp");
                    
                    try
                    {
                        itemInvite.SetAction(Intent.ActionView);                        
                        itemInvite.SetFlags(ActivityFlags.NewTask);
                        _context.StartActivity(itemInvite);
                        return;
                    }
                    catch (Exception e)
                    {
                        Toast.MakeText(_context, "WhatsApp not found", ToastLength.Short).Show();
                        return;
                    }
                }

                // tel and mailto strings go in whole as data URIs; they have no catch of their
                // own, so a missing handler ends in the outer "App not found." toast.
                if (packageName.StartsWith("tel:"))
                {
                    Intent call = new Intent(Intent.ActionView);
                    call.SetData(Android.Net.Uri.Parse(packageName));
                    call.SetFlags(ActivityFlags.NewTask);
                    _context.StartActivity(call);
                }
                else if (packageName.StartsWith("mailto:"))
                {
                    var email = new Intent(Intent.ActionView);
                    email.SetData(Android.Net.Uri.Parse(packageName));
                    email.SetFlags(ActivityFlags.NewTask);                    
                    _context.StartActivity(email);
                }
                else if (packageName.StartsWith("market://details?id=") || packageName.StartsWith("https://play.google.com/store/apps/details?id="))
                {
                    if (packageName.Contains("&"))
                    {
                        packageName = packageName.Substring(packageName.IndexOf("=") + 1, packageName.IndexOf("&") - (packageName.IndexOf("=") + 1));
                    }
                    else
                    {
                        packageName = packageName.Substring(packageName.IndexOf("=") + 1);
                    }

                    var launchIntent = Application.Context.PackageManager.GetLaunchIntentForPackage(packageName);

                    // If the app is not installed the launch intent is null, and the exception is
                    // swallowed here, so no toast appears.
                    try
                    {                        
                        launchIntent.SetFlags(ActivityFlags.NewTask);
                        _context.StartActivity(launchIntent);
                    }
                    catch (Exception e)
                    {
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything not handled above, such as a null packageName or a failed tel
                // or mailto launch.
                Toast.MakeText(_context, "App not found.", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// The shared text is the title, a newline and the URL; a null title gives an empty chooser
        /// heading.
        /// </summary>
        public void Show(string productTitle, string productURL)
        {
            try
            {
                Intent shareIntent = new Intent(Intent.ActionSend);
                shareIntent.SetType("text/plain");
                shareIntent.PutExtra(Intent.ExtraText, productTitle + "\n" + productURL);

                var chooserIntent = Intent.CreateChooser(shareIntent, productTitle ?? string.Empty);                
                chooserIntent.SetFlags(ActivityFlags.ClearTop);
                chooserIntent.SetFlags(ActivityFlags.NewTask);
                _context.StartActivity(chooserIntent);

            }
            catch (Exception ex)
            {
            }
        }
    }
}
