using System;
using System.Linq;
using Xunit;

namespace ObriVex.Tests
{
    public class AppTests
    {
        private const string StartPage = "load file:///android_asset/index.html";
        private const string AppPage = "load file:///android_asset/app/index117.html";

        [Fact]
        public void StartUpWithDeepLink()
        {
            using var app = new AppDevice(deepLink: "obrivex://open?ref=42");

            app.WaitFor(AppPage + "?ref=42");
            var printed = app.Host.Printed.ToList();
            // The deep link's query is carried onto the app page, and the start page loads before
            // it.
            Assert.True(printed.IndexOf(StartPage) < printed.IndexOf(AppPage + "?ref=42"));
            Assert.Contains("channel FirebasePushNotificationChannel2 (General2)", printed);
            Assert.Contains("service ServerSendEventsService started (Sticky)", printed);
        }

        [Fact]
        public void OtherServerVersionAsksForUpdate()
        {
            using var app = new AppDevice("1.200");

            app.WaitFor("script needUpdate();");
            app.Command("{\"action\":\"needUploadAPK\",\"data\":\"\"}");
            Assert.Contains($"open {AppDevice.Url}/apk/1.200.apk", app.Host.Printed);
            // Asking for the update must keep the app page from loading at all.
            Assert.DoesNotContain(app.Host.Printed, line => line.StartsWith(AppPage));
        }

        [Fact]
        public void NoServerShowsErrorThenAppPage()
        {
            using var app = new AppDevice(serverVersion: null);

            app.WaitFor(AppPage);
            Assert.Contains("script document.querySelector('h1').innerText='Ошибка соединения';", app.Host.Printed);
            Assert.Contains(app.Host.Printed, line => line.StartsWith("script document.querySelector('p').innerText=\"Connection refused"));
        }

        [Fact]
        public void ResumeWithOtherServerVersionShowsStartPageAndAsksForUpdate()
        {
            using var app = new AppDevice();
            app.WaitFor(AppPage);

            app.Command("sleep");
            app.StartServer("1.200");
            app.Command("resume");

            app.WaitFor("script needUpdate();");
            // The start page loads once at launch and once more on resume, because the server
            // version changed while the app was asleep.
            Assert.Equal(2, app.Host.Printed.Count(line => line == StartPage));
        }

        [Fact]
        public void LinksOpenOnlyWhereAllowed()
        {
            using var app = new AppDevice();
            app.WaitFor(AppPage);

            // Only the https external link and the path-only internal link may open; the ftp link
            // and the link starting "@" must not. Appended to the server URL, "@evil.example/x"
            // would make evil.example the host.
            app.Command("{\"action\":\"externalLink\",\"data\":\"{\\\"Link\\\":\\\"ftp://example.org/a\\\"}\"}");
            app.Command("{\"action\":\"externalLink\",\"data\":\"{\\\"Link\\\":\\\"https://example.org/a\\\"}\"}");
            app.Command("{\"action\":\"internalLink\",\"data\":\"{\\\"Link\\\":\\\"@evil.example/x\\\"}\"}");
            app.Command("{\"action\":\"internalLink\",\"data\":\"{\\\"Link\\\":\\\"/forum/1\\\"}\"}");

            Assert.Equal(new[] { "open https://example.org/a", $"open {AppDevice.Url}/forum/1" },
                app.Host.Printed.Where(line => line.StartsWith("open ")));
        }

        [Fact]
        public void BackGoesBackInThePage()
        {
            using var app = new AppDevice();
            app.WaitFor(AppPage);

            app.Command("nav https://app.appservice.example/forum");
            app.Command("back");

            Assert.Equal("file:///android_asset/app/index117.html", app.Host.WebView.Url);
        }

        [Fact]
        public void NavigationToWebAppReloadsAppPage()
        {
            using var app = new AppDevice();
            app.WaitFor(AppPage);

            app.Command("nav https://webapp.example/login");

            // The reload shows as a second "load" line for the app page and may come after the
            // command returns, so the queue runs for up to 10 s.
            Assert.True(app.Host.RunUntil(() => app.Host.Printed.Count(line => line == AppPage) == 2, TimeSpan.FromSeconds(10)));
            Assert.Equal("file:///android_asset/app/index117.html", app.Host.WebView.Url);
        }

        [Fact]
        public void ErrorReportReachesServerWithSid()
        {
            using var app = new AppDevice();
            app.WaitFor(AppPage);

            app.Command("{\"action\":\"startPolling\",\"data\":\"S1\"}");
            app.Command("{\"action\":\"externalLink\",\"data\":\"not json\"}");

            // The sid set by startPolling (S1) appears in the report; "not json" makes the handler
            // throw JsonReaderException.
            app.WaitForServer(line => line.StartsWith("report: v1 SID:S1 !!!HandlerOnJSAction:  Newtonsoft.Json.JsonReaderException"));
        }
    }
}
