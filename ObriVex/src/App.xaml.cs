using System;
using System.Net;
using System.Net.Http;
using System.Collections.Specialized;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObriVex.Components;
using ObriVex.Contents;

namespace ObriVex
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared across the app; any request running past 5 seconds fails with a cancellation.
        /// </summary>
        public static HttpClient HTTPClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(5) };

        public static readonly string AppEventsURL = Environment.GetEnvironmentVariable("OBRIVEX_EVENTS_URL") ?? "https://events.appservice.example";
        public static readonly string AppEventsURLUnsecure = "http://events.appservice.example";

        public static readonly string ApiURL = "https://api.appservice.example";
        public static readonly string ApiURLUnsecure = "http://api.appservice.example";

        public static readonly string AppURL = Environment.GetEnvironmentVariable("OBRIVEX_APP_URL") ?? "https://app.appservice.example";

        public static readonly string ApkVersion = "1.117";

        public static string LastInitData = null;

        static public event Action OnClickBackBtn;

        public static LoadingPage LastLoadingPage;

        readonly private LoadingPage _loadingPage;

        public App()
        {
            try
            {
                InitializeComponent();

                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

                _loadingPage = new LoadingPage { Title = "Test" };
                // SendReport reads the SID from this static page.
                LastLoadingPage = _loadingPage;

                MainPage = _loadingPage;
            }
            catch (Exception e)
            {
                SendReport(e, "!!!AppGlobal: ");
            }
        }

        bool _started = false;

        public void StartIfNotStarted(string data)
        {
            var service = DependencyService.Get<ILongPollingService>();

            if (service != null)
            {
                service.Awake();
            }

            // The service is woken on every call, even after start; only the loading-page init
            // below is skipped once OnStart has run.
            if (_started)
            {
                return;
            }

            try
            {
                base.OnStart();
                _loadingPage.InitVersion(data);
            }
            catch (Exception e)
            {
                SendReport(e, "!!!StartIfNotStart: ");
            }
        }

        protected override void OnStart()
        {
            // Set before the try, so a start whose init throws still counts as started and
            // StartIfNotStarted will not init again.
            _started = true;

            try
            {
                base.OnStart();
                _loadingPage.InitVersion(LastInitData);

                // Cleared only after InitVersion returns, so pending data is kept when init
                // throws.
                LastInitData = null;
            }
            catch (Exception e)
            {
                SendReport(e, "!!!OnStart: ");
            }
        }

        protected override void OnSleep()
        {
            try
            {
                _loadingPage.Stop();

                base.OnSleep();
            }
            catch (Exception e)
            {
                SendReport(e, "!!!OnSleep: ");
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                _loadingPage.Refresh(false);
            }
            catch (Exception e)
            {
                SendReport(e, "!!!OnResume: ");
            }
        }

        public void OnBackBtnClicked()
        {
            // Does nothing when no handler is subscribed.
            OnClickBackBtn?.Invoke();
        }

        public static void SendReport(Exception e, string message = "")
        {
            // Every failure is swallowed so a report sent from a catch block can never throw
            // again; the upload is synchronous and blocks the caller.
            try
            {
                using (WebClient client = new WebClient())
                {
                    NameValueCollection values = new NameValueCollection();

                    if (message == "")
                    {
                        message = "!!!Unknown!!!";
                    }

                    if (LastLoadingPage != null)
                    {
                        message = "SID:" + LastLoadingPage.SID + " " + message;
                    }

                    message = "v1 " + message;

                    // Example: message "!!!OnStart: " with SID 42 becomes "v1 SID:42 !!!OnStart: "
                    // followed by the exception text.
                    values["message"] = message + " " + e.ToString();

                    client.UploadValues(App.AppURL + "/api/v1/ExceptionsCallbacks/AndroidAppPost", values);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
