using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ObriVex.Tests
{
    public class PollingTests
    {
        /// <summary>
        /// MessageJSON is a JSON string nested inside the push, hence the double escaping.
        /// </summary>
        private const string Push1 = "{\"PushId\":1,\"Type\":1,\"MessageJSON\":\"{\\\"sum\\\":5}\"}";
        private const string Push2 = "{\"PushId\":2,\"Type\":2,\"MessageJSON\":\"{}\"}";

        private static AppDevice PollingApp(string configsAction)
        {
            var app = new AppDevice();
            app.WaitFor("load file:///android_asset/app/index117.html");
            app.Command(configsAction);
            app.Command("{\"action\":\"startPolling\",\"data\":\"S7\"}");
            app.WaitForServer(line => line == "event stream opened for sid=S7");
            return app;
        }

        /// <summary>
        /// Only quotes are escaped, so configs passed here must not contain backslashes.
        /// </summary>
        private static string SetNotifications(string configs) => "{\"action\":\"setNotifications\",\"data\":\"" + configs.Replace("\"", "\\\"") + "\"}";

        private static string[] Notifications(AppDevice app) => app.Host.Printed.Where(line => Regex.IsMatch(line, @"^notification \d+: ")).ToArray();

        /// <summary>
        /// Waits for the push to reach the app: a type-1 push sent after it shows a notification.
        /// </summary>
        private static void PushThenWaitForNotification(AppDevice app, string push)
        {
            // The app must be asleep first; pushes that arrive while it is awake show nothing.
            app.Command("sleep");
            if (push != null) app.Server.Push(push);
            // Push1 is sent last, so its notification appearing means the pushes sent before it
            // were handled.
            app.Server.Push(Push1);
            Assert.True(app.Host.RunUntil(() => Notifications(app).Any(), TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void PushWhileAsleepBecomesNotificationAndTapCancelsIt()
        {
            using var app = PollingApp(SetNotifications("[{\"Type\":1,\"Title\":\"Баланс\",\"Message\":\"Пополнение\"}]"));

            PushThenWaitForNotification(app, null);

            var id = Regex.Match(Notifications(app).Single(), @"^notification (\d+): Баланс \| Пополнение$").Groups[1].Value;
            app.Command("tap " + id);
            Assert.Contains($"notification {id} cancelled", app.Host.Printed);
            // The tapped push's MessageJSON {"sum":5} is URL-encoded into the query string.
            app.WaitFor("load file:///android_asset/app/index117.html?%7B%22sum%22%3A5%7D");
        }

        [Fact]
        public void PushWhileAwakeOrWithoutConfigShowsNothing()
        {
            using var app = PollingApp("{\"action\":\"setNotification\",\"data\":\"{\\\"Type\\\":1,\\\"Title\\\":\\\"T\\\",\\\"Message\\\":\\\"M\\\"}\"}");

            // While awake, even a configured type-1 push raises no notification within a second.
            app.Server.Push(Push1);
            Assert.False(app.Host.RunUntil(() => Notifications(app).Any(), TimeSpan.FromSeconds(1)));
            // Push2 has type 2, which has no config, so exactly one notification is expected.
            PushThenWaitForNotification(app, Push2);

            Assert.Single(Notifications(app));
        }

        [Fact]
        public void LogoutEndsTheStream()
        {
            using var app = PollingApp(SetNotifications("[{\"Type\":1,\"Title\":\"T\",\"Message\":\"M\"}]"));

            app.Command("{\"action\":\"logout\",\"data\":\"\"}");
            app.Command("sleep");

            Assert.True(app.Host.RunUntil(() =>
            {
                // Pushes keep coming until the server reports the stream closed, so a late
                // delivery would show as a notification.
                app.Server.Push(Push1);
                return app.Server.Printed.Contains("event stream closed");
            }, TimeSpan.FromSeconds(10)));
            Assert.Empty(Notifications(app));
        }

        [Fact]
        public void ReconnectsAfterServerDropsTheStream()
        {
            using var app = PollingApp(SetNotifications("[{\"Type\":1,\"Title\":\"T\",\"Message\":\"M\"}]"));

            // Restarting the server drops the stream; the app must reopen it with the same sid.
            app.StartServer("1.117");
            app.WaitForServer(line => line == "event stream opened for sid=S7");

            PushThenWaitForNotification(app, null);
        }
    }
}
