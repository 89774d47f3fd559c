// Stand-in for Android.Content: contexts, intents and shared preferences on the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";
        public const string KeyguardService = "keyguard";

        public string PackageName => "com.priteto.app";
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public Res.Resources Resources { get; } = new Res.Resources();

        /// <summary>As on Android, a context that is no activity starts one only in a new task.</summary>
        public void StartActivity(Intent intent)
        {
            if (!(this is Activity) && !intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            AndroidDevice.Launch(intent);
        }

        public object GetSystemService(string name) =>
            name == NotificationService ? new NotificationManager() : name == KeyguardService ? new KeyguardManager() : (object)null;

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (AndroidDevice.Preferences)
            {
                if (!AndroidDevice.Preferences.TryGetValue(name, out var values))
                    AndroidDevice.Preferences[name] = values = new Dictionary<string, string>();
                return new SharedPreferences(values);
            }
        }
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { ClearTop = 67108864, NewTask = 268435456 }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(string action) { Action = action; }
        public Intent(Context context, System.Type type) { Component = type; }

        public string Action { get; private set; }
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        public System.Type Component { get; private set; }
        public ActivityFlags Flags { get; private set; }
        /// <summary>Null until an extra is put, as on Android.</summary>
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        /// <summary>
        /// In this stub, SetData keeps any type set before and SetType keeps any data set before.
        /// On Android, each of these setters clears the other value.
        /// </summary>
        public Intent SetData(Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetComponent(System.Type component) { Component = component; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, object value)
        {
            (Extras ?? (Extras = new Bundle())).Put(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras?.Get(name) as string;

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        public override string ToString() =>
            $"Intent {{ act={Action} dat={Data} typ={Type} pkg={Package} cmp={Component?.Name} flg={Flags} }}";
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
    }

    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly Dictionary<string, string> values;
        readonly Dictionary<string, string> edits = new Dictionary<string, string>();

        public SharedPreferences(Dictionary<string, string> values) { this.values = values; }

        public string GetString(string key, string defValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new SharedPreferences(values);

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            edits[key] = value;
            return this;
        }

        public void Apply()
        {
            lock (values)
                foreach (var edit in edits)
                    values[edit.Key] = edit.Value;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Portrait = 1 }

    /// <summary>
    /// Here a launch intent carries only the main action and the package. Android's launch intent
    /// also has the new-task flag and the component, so starting it from a context that is no
    /// activity throws in this stub where Android would not.
    /// </summary>
    public class PackageManager
    {
        /// <summary>Null for an app the device does not have.</summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            AndroidDevice.InstalledApps.ContainsKey(packageName) ? new Intent(Intent.ActionMain).SetPackage(packageName) : null;
    }
}

namespace Android.Content.Res
{
    public class Resources { }
}
