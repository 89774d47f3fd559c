// Stand-in for the smaller parts of the Android SDK that the app calls.
using System.Collections.Generic;
using Android.Content;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void Put(string key, object value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;
        public ICollection<string> KeySet() => values.Keys;
    }

    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => AndroidDevice.SdkInt;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static void Debug(string tag, string message) => AndroidDevice.Log("D/" + tag + ": " + message);
    }

    public class AndroidRuntimeException : System.Exception
    {
        public AndroidRuntimeException(string message) : base(message) { }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        Toast(string text, ToastLength duration) { Text = text; Duration = duration; }
        public string Text { get; }
        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            lock (AndroidDevice.Toasts)
                AndroidDevice.Toasts.Add(Text);
            AndroidDevice.Log("I/Toast: " + Text + " (" + Duration + ")");
        }
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        internal Bitmap(int resource) { Resource = resource; }
        public int Resource { get; }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Content.Res.Resources resources, int id) => new Bitmap(id);
    }
}

namespace Android.Media
{
    public class Ringtone
    {
        internal Ringtone(Net.Uri uri) { Uri = uri; }
        public Net.Uri Uri { get; }
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }

        public void Play()
        {
            IsPlaying = true;
            AndroidDevice.Log("I/Ringtone: play " + Uri);
        }

        public void Stop()
        {
            IsPlaying = false;
            AndroidDevice.Log("I/Ringtone: stop " + Uri);
        }
    }

    public static class RingtoneManager
    {
        public static Ringtone GetRingtone(Context context, Net.Uri uri) => new Ringtone(uri);
    }

    public class MediaPlayer
    {
        /// <summary>
        /// In this stub, Start and Stop do nothing. Android's MediaPlayer plays and stops its
        /// prepared source.
        /// </summary>
        public void Start() { }
        public void Stop() { }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Telephony { }
}

namespace Android.Runtime
{
    public sealed class PreserveAttribute : System.Attribute { }
}

namespace Android.Views
{
    public class KeyEvent { }
}

namespace Java.Net
{
    /// <summary>
    /// In this stub, HttpUtility.UrlDecode leaves a malformed percent sequence as it is written.
    /// Java's URLDecoder.decode throws IllegalArgumentException for such a sequence.
    /// </summary>
    public static class URLDecoder
    {
        /// <summary>'+' becomes a space and %XX sequences the bytes they name, read in the encoding.</summary>
        public static string Decode(string s, string enc) =>
            System.Web.HttpUtility.UrlDecode(s, System.Text.Encoding.GetEncoding(enc));
    }
}
