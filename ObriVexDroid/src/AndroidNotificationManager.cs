using System;
using Android.App;
using Android.Content;
using ObriVex.Notifications;
using Xamarin.Forms;

[assembly: Dependency(typeof(ObriVex.Droid.AndroidNotificationManager))]
namespace ObriVex.Droid
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Posts notifications on the channel MainActivity creates; tapping one opens MainActivity with
    /// its id and its data as the query of the intent's URI.
    /// </summary>
    public class AndroidNotificationManager : INotificationManager
    {
        public const string ChannelId = "FirebasePushNotificationChannel2";
        public const string NotificationIdKey = "NotificationPendingIntentId";

        private NotificationManager _manager;
        /// <summary>
        /// Ids restart at 1 with each instance, so a new process can reuse the id of a notification
        /// still shown, and Notify then replaces it.
        /// </summary>
        private int _lastId = 0;

        public event EventHandler NotificationReceived;

        /// <summary>
        /// Must run before ScheduleNotification or CancelNotification, which use _manager.
        /// </summary>
        public void Initialize()
        {
            _manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
        }

        public int ScheduleNotification(string title, string message, string data)
        {
            // The id is also the request code, so each notification keeps its own PendingIntent
            // and UpdateCurrent doesn't overwrite an earlier one's extras.
            int id = System.Threading.Interlocked.Increment(ref _lastId);
            var context = Android.App.Application.Context;

            var intent = new Intent(context, typeof(MainActivity))
                .PutExtra(NotificationIdKey, id)
                .SetData(Android.Net.Uri.Parse("obrivex://open?" + Uri.EscapeDataString(data ?? "")));
            // Android 12 and later require a mutability flag on every PendingIntent.
            var pendingIntent = PendingIntent.GetActivity(context, id, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            // On Android 8 and later, a notification on a channel that doesn't exist is not shown,
            // so MainActivity must have created ChannelId.
            var notification = new Notification.Builder(context, ChannelId)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .Build();
            _manager.Notify(id, notification);

            return id;
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationReceived?.Invoke(this, new NotificationEventArgs { Title = title, Message = message });
        }

        public void CancelNotification(int id)
        {
            _manager.Cancel(id);
        }
    }
}
