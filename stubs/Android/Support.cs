// Stand-in for Android.Support.V4.App (notification compat) and the Firebase parts the app calls.
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetSound(Net.Uri sound) { notification.Sound = sound; return this; }
            public Builder SetLargeIcon(Graphics.Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetDeleteIntent(PendingIntent intent) { notification.DeleteIntent = intent; return this; }
            public Notification Build() => notification;
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        /// <summary>
        /// This stub stores the notification even when its channel was never created. On Android O
        /// and later, no notification is posted to a channel that does not exist.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (AndroidDevice.Notifications)
                AndroidDevice.Notifications[id] = notification;
            AndroidDevice.Log("I/Notification: " + id + " " + notification.Title + ": " + notification.Text);
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token => AndroidDevice.FirebaseToken;
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }

        /// <summary>Hands the alert's extras on as a message.</summary>
        public virtual void HandleIntent(Intent intent)
        {
            var builder = new RemoteMessage.Builder(PackageName);
            if (intent.Extras != null)
                foreach (var key in intent.Extras.KeySet())
                    builder.AddData(key, intent.Extras.Get(key)?.ToString());
            OnMessageReceived(builder.Build());
        }
    }

    public class RemoteMessage
    {
        RemoteMessage(IDictionary<string, string> data) { Data = data; }

        public string From => Data.TryGetValue("from", out var from) ? from : null;
        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// The notification part, read from the gcm.notification keys when the message is marked as
        /// one ("gcm.n.e" is "1"), as Firebase decides; null otherwise.
        /// </summary>
        public Notification GetNotification() =>
            Data.TryGetValue("gcm.n.e", out var marked) && marked == "1" ? new Notification(Data["gcm.notification.body"]) : null;

        /// <summary>
        /// In this stub, GetNotification throws KeyNotFoundException when a marked message has no
        /// gcm.notification.body key. In Firebase, the notification then simply has a null body.
        /// </summary>
        public class Notification
        {
            internal Notification(string body) { Body = body; }
            public string Body { get; }
        }

        public class Builder
        {
            readonly Dictionary<string, string> data = new Dictionary<string, string>();

            public Builder(string to) { }

            public Builder AddData(string key, string value) { data[key] = value; return this; }
            public RemoteMessage Build() => new RemoteMessage(data);
        }
    }
}
