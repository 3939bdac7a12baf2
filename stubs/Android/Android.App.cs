// Stand-in for the Android.App part of Mono.Android that the project uses: activities, services and
// notifications, driven by the device stand-in AndroidHost.Host.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidHost;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
    }

    public class Application : Context
    {
        /// <summary>
        /// The process's application context, set by the host.
        /// </summary>
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }
        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void StartActivityForResult(Intent intent, int requestCode) => Host.Current.StartActivityForResult(this, intent, requestCode);
        public void Finish() => Host.Current.Finish(this);

        // The host's way into the lifecycle methods above.
        internal void Create() => OnCreate(null);
        internal void Start() => OnStart();
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Stop() => OnStop();
        internal void Restart() => OnRestart();
        internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1
    }

    [Flags]
    public enum StartCommandFlags
    {
    }

    public class Service : Context
    {
        public virtual void OnCreate() { }
        /// <summary>
        /// Returns NotSticky by default in this stub, unlike Android, whose default is sticky.
        /// </summary>
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.NotSticky;
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }

        public void SetVibrationPattern(long[] pattern) { }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Immutable = 67108864
    }

    public class PendingIntent
    {
        public Intent Intent { get; private set; }

        /// <summary>
        /// Request code and flags are ignored in this stub; Android reuses a matching pending
        /// intent and, with UpdateCurrent, replaces its extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent { Intent = intent };
        }
    }

    public class Notification
    {
        public string ChannelId { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public class Builder
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            /// <summary>
            /// Ignored in this stub; on Android, auto-cancel removes the notification when it is
            /// tapped.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Notification Build() => _notification;
        }
    }

    /// <summary>
    /// The system's notifications: each change is printed and kept.
    /// </summary>
    public class NotificationManager
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();
        public Dictionary<int, Notification> Shown { get; } = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            Channels[channel.Id] = channel;
            Host.Print($"channel {channel.Id} ({channel.Name})");
        }

        public void Notify(int id, Notification notification)
        {
            if (!Channels.ContainsKey(notification.ChannelId))
            {
                Host.Print($"error: notification {id} on no channel {notification.ChannelId}");
                return;
            }

            Shown[id] = notification;
            Host.Print($"notification {id}: {notification.Title} | {notification.Text}");
        }

        public void Cancel(int id)
        {
            Shown.Remove(id);
            Host.Print($"notification {id} cancelled");
        }
    }
}
