// Stand-in for an Android device: its settings, the effects an app leaves on it, its main thread,
// and the host side that Android plays (launching an activity, pressing back, pausing, handing a
// service a token or an alert).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;

namespace Android
{
    public static class AndroidDevice
    {
        // Settings of the device.
        public static bool KeyguardSecure = true;
        public static BuildVersionCodes SdkInt = BuildVersionCodes.P;
        public static string FirebaseToken;
        /// <summary>Installed apps by package, with the intent actions each handles (none named: all).</summary>
        public static readonly Dictionary<string, string[]> InstalledApps = new Dictionary<string, string[]>();

        // What the app leaves on the device.
        public static readonly List<Intent> StartedActivities = new List<Intent>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();
        public static readonly List<NotificationChannel> Channels = new List<NotificationChannel>();
        public static readonly List<string> LogLines = new List<string>();
        public static readonly Dictionary<string, Dictionary<string, string>> Preferences = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Xamarin.Forms' Application.Properties as last saved.</summary>
        public static IDictionary<string, object> SavedProperties = new Dictionary<string, object>();

        public static MainLooper Main { get; private set; } = new MainLooper();
        /// <summary>The activity in front.</summary>
        public static Activity Current { get; private set; }

        /// <summary>A fresh device: settings and effects cleared, and the app's process gone.</summary>
        public static void Reset()
        {
            Main.Quit();
            Main = new MainLooper();
            Current = null;
            KeyguardSecure = true;
            FirebaseToken = null;
            foreach (var list in new System.Collections.IList[] { StartedActivities, Toasts, Channels, LogLines })
                list.Clear();
            InstalledApps.Clear();
            Notifications.Clear();
            Preferences.Clear();
            SavedProperties = new Dictionary<string, object>();
        }

        internal static void Log(string line)
        {
            lock (LogLines)
                LogLines.Add(line);
        }

        /// <summary>Starts the launcher activity of the app in this assembly, as the home screen does.</summary>
        public static Activity LaunchApp(Assembly app)
        {
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return Main.Run(() => Launch(new Intent(Intent.ActionMain).SetComponent(launcher)));
        }

        /// <summary>Starts an activity of the app, or hands the intent to another app.</summary>
        internal static Activity Launch(Intent intent)
        {
            string package = intent.Package;
            if (package != null && (!InstalledApps.TryGetValue(package, out var actions) || actions.Length > 0 && !actions.Contains(intent.Action)))
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            lock (StartedActivities)
                StartedActivities.Add(intent);
            if (intent.Component == null)
                return null;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Current = activity;
            activity.Create(null);
            return activity;
        }

        public static void PressBack() => Main.Run(() => Current.OnBackPressed());

        public static void Pause() => Main.Run(() => Current.Pause());

        /// <summary>Firebase hands the app's instance-id service a new token.</summary>
        public static void RefreshToken(Assembly app, string token)
        {
            FirebaseToken = token;
            Main.Run(() => StartService<FirebaseInstanceIdService>(app, "com.google.firebase.INSTANCE_ID_EVENT").OnTokenRefresh());
        }

        /// <summary>Firebase hands the app's messaging service an alert.</summary>
        public static void Deliver(Assembly app, Intent alert) =>
            Main.Run(() => StartService<FirebaseMessagingService>(app, "com.google.firebase.MESSAGING_EVENT").HandleIntent(alert));

        static T StartService<T>(Assembly app, string action) => (T)Activator.CreateInstance(app.GetTypes()
            .First(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action))));

        public static void TapNotification(int id) => Main.Run(() => Notifications[id].ContentIntent.Send());

        public static void DismissNotification(int id) => Main.Run(() => Notifications[id].DeleteIntent.Send());
    }

    /// <summary>The device's main thread: it runs what is posted to it, one thing at a time.</summary>
    public sealed class MainLooper : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        volatile bool quit;

        public MainLooper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

        public void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Run<T>(Func<T> function)
        {
            if (IsCurrent)
                return function();
            var done = new System.Threading.Tasks.TaskCompletionSource<T>();
            queue.Add(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Ends the thread once what it runs now is done; what is posted later never runs.</summary>
        internal void Quit()
        {
            quit = true;
            queue.Add(() => { });
            thread.Join();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            for (var next = queue.Take(); !quit; next = queue.Take())
            {
                try { next(); }
                catch (Exception e) { AndroidDevice.Log("E/AndroidRuntime: FATAL EXCEPTION: " + e); }
            }
        }
    }
}
