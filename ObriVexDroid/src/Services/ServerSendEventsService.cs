using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using BStorm.Helpers;
using ForumTrade.Models;
using ObriVex.Components;
using ObriVex.Contents;
using ObriVex.Notifications;
using Xamarin.Forms;

[assembly: Dependency(typeof(ObriVex.Droid.Services.ServerSendEventsService))]
namespace ObriVex.Droid.Services
{
    /// <summary>
    /// The background service that keeps the app's process, and its long polling: with a SID it
    /// reads the server's event stream, reconnecting until Stop, and while the app sleeps
    /// turns each push whose type has a NotificationConfig into a notification.
    /// </summary>
    [Service]
    public class ServerSendEventsService : Service, ILongPollingService
    {
        /// <summary>
        /// No timeout, because the event stream stays open; only cancellation ends a read.
        /// </summary>
        private static readonly HttpClient EventsClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(1);

        private CancellationTokenSource _stream;
        /// <summary>
        /// Volatile because it is set from the app and read on the stream's thread.
        /// </summary>
        private volatile bool _sleeping;
        private NotificationConfig[] _configs = new NotificationConfig[0];

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky: if the system kills the service, it recreates it later with a null intent.
            return StartCommandResult.Sticky;
        }

        public void Start(string sid)
        {
            // Stop first, so at most one loop is meant to read; the old loop ends at its next
            // cancellation check.
            Stop();
            _stream = new CancellationTokenSource();
            // The loop keeps this token, so replacing _stream later doesn't change what it
            // watches.
            var token = _stream.Token;
            Task.Run(() => ReadEventsAsync(sid, token));
        }

        public void Stop()
        {
            _stream?.Cancel();
            _stream = null;
        }

        public void InSleepMode()
        {
            _sleeping = true;
        }

        public void Awake()
        {
            _sleeping = false;
        }

        /// <summary>
        /// A null array makes OnPush throw, and that error is caught and reported for every push.
        /// </summary>
        public void SetNotificationsConfig(NotificationConfig[] configs)
        {
            _configs = configs;
        }

        private async Task ReadEventsAsync(string sid, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var url = $"{App.AppEventsURL}/events?sid={Uri.EscapeDataString(sid)}";
                    // ResponseHeadersRead hands over the body as it arrives; buffering it would
                    // wait for a stream that doesn't end.
                    using (var response = await EventsClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token))
                    using (var reader = new StreamReader(await response.Content.ReadAsStreamAsync(token)))
                    {
                        string line;
                        while ((line = await reader.ReadLineAsync(token)) != null)
                        {
                            // Each data line is one push and lines are not joined. The space after
                            // the colon stays, which JSON parsing ignores.
                            if (line.StartsWith("data:")) OnPush(line.Substring("data:".Length));
                        }
                    }
                }
                catch (Exception)
                {
                    // Stopped, or the server can't be reached or dropped the stream.
                }

                // Also reached when the stream ends normally; the 1 second wait keeps an
                // unreachable server from being retried in a tight loop.
                try
                {
                    // The stream ended: connect again after a while, unless stopped.
                    await Task.Delay(ReconnectDelay, token);
                }
                catch (OperationCanceledException)
                {
                    // Cancelled during the wait, so Stop was called.
                    return;
                }
            }
        }

        private void OnPush(string json)
        {
            try
            {
                var push = HelperSerialization.JSONDeserialization<PushMessage>(json);
                var config = _configs.FirstOrDefault(c => c.Type == push.Type);
                // Notifications appear only while sleeping and only for configured types; any
                // other push is dropped here.
                if (!_sleeping || config == null) return;

                DependencyService.Get<INotificationManager>().ScheduleNotification(config.Title, config.Message, push.MessageJSON);
            }
            catch (Exception e)
            {
                // Bad JSON is reported here, and the stream goes on.
                App.SendReport(e, "!!!ServerSendEventsService.OnPush: ");
            }
        }
    }
}
