// Stand-in for Android.App: activities, the application context, notifications and system services.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// The application as an activity names it: Application.Context inside an activity is the
        /// application context, whichever other Application type its file imports.
        /// </summary>
        public static class Application
        {
            public static Context Context => global::Android.App.Application.Context;
        }

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void Pause() => OnPause();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPause() { }
        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// In this stub, Finish only sets IsFinishing and writes a log line. On Android, a
        /// finishing activity then goes through OnPause, OnStop and OnDestroy, and none of these
        /// follows here.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
            AndroidDevice.Log("I/ActivityManager: finish " + GetType().Name);
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Service : Context { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class KeyguardManager
    {
        public bool IsKeyguardSecure => AndroidDevice.KeyguardSecure;
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (AndroidDevice.Channels)
                AndroidDevice.Channels.Add(channel);
        }
    }

    /// <summary>A posted notification, as NotificationCompat.Builder makes it.</summary>
    public class Notification
    {
        public string ChannelId, Title, Text;
        public int SmallIcon;
        public bool AutoCancel;
        public Net.Uri Sound;
        public Graphics.Bitmap LargeIcon;
        public PendingIntent ContentIntent, DeleteIntent;
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824 }

    public class PendingIntent
    {
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }

        /// <summary>
        /// This stub ignores requestCode and flags, so an intent marked OneShot can be sent any
        /// number of times. On Android, a one-shot pending intent is cancelled after its first
        /// send.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(intent);

        /// <summary>Starts the activity in a task of its own, as the system does for a pending intent.</summary>
        public void Send() => AndroidDevice.Launch(Intent);
    }
}
