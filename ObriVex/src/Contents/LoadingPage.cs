/*
 * Hosts the web app in a HybridWebView and reacts to messages from its script. The constructor
 * shows a start page from the assets; InitVersion and Refresh then run in the background, fetch
 * the server's APK version, and either call needUpdate() in the page or swap in a new
 * HybridWebView with the main app page. Events belong to each view instance, so every replacement
 * is subscribed to both handlers again. Script messages control polling and open links, and Stop
 * records a pause time that limits when Refresh rebuilds the view.
 */
using BStorm.Helpers;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using ObriVex.Components;
using Xamarin.Essentials;
using Xamarin.Forms;
using ObriVex;
using Xamarin.Forms.Xaml;

namespace ObriVex.Contents
{
    public class LoadingPage: ContentPage
    {
        private readonly ILongPollingService _longPollingService;
        /// <summary>
        /// App.OnClickBackBtn is reached through the type, so this subscribes to a static event.
        /// </summary>
        public LoadingPage()
        {
            _hybridWebView = new HybridWebView { Uri = DependencyService.Get<IBaseUrl>().GetAssets() + "/index.html" };
            _hybridWebView.OnJSAction += HandlerOnJSAction;
            _hybridWebView.OnNavHistory += HandlerOnNavigated;
            _longPollingService = DependencyService.Get<ILongPollingService>();
            
            Content = _hybridWebView;
            App.OnClickBackBtn += HandlerAppOnClickBackBtn;
        }

        public string SID { get; private set; }

        private void HandlerOnNavigated(string url)
        {
            try
            {
                // Any URL containing this text triggers a hard Refresh; a null url throws inside
                // the try and is reported.
                if (url.Contains("webapp.example")) Refresh(true);
            }
            catch (Exception e)
            {
                App.SendReport(e, "!!!HandlerOnNavigated: ");
            }
        }

        private void HandlerAppOnClickBackBtn()
        {
            try
            {
                // Back walks the current view's history first and quits the app only when none is
                // left.
                if (_hybridWebView.CanGoBack) _hybridWebView.GoBack();
                else Application.Current.Quit();
            }
            catch (Exception e)
            {
                App.SendReport(e, "!!!HandlerAppOnClickBackBtn: ");
            }

        }

        private void HandlerOnJSAction(HybridWebView.JSAction jsAction)
        {
            try
            {
                // Action names not listed here, like "test", have no effect.
                switch (jsAction.action)
                {
                    case "needUploadAPK":
                        // With _apkVersionOnServer "42" this opens {AppURL}/apk/42.apk; the field
                        // stays empty until a version fetch succeeds.
                        _ = Launcher.OpenAsync(new Uri($"{App.AppURL}/apk/{_apkVersionOnServer}.apk"));
                        break;
                    case "externalLink":
                        var jsLinkExternal = HelperSerialization.JSONDeserialization<JSExternalLink>(jsAction.data);
                        var externalUri = new Uri(jsLinkExternal.Link);
                        // Only http and https links reach the system launcher; other schemes are
                        // ignored.
                        if (externalUri.Scheme != Uri.UriSchemeHttp && externalUri.Scheme != Uri.UriSchemeHttps) break;
                        _ = Launcher.OpenAsync(externalUri);
                        break;
                    case "internalLink":
                        var jsLinkInternal = HelperSerialization.JSONDeserialization<JSExternalLink>(jsAction.data);
                        var internalUri = new Uri($"{App.AppURL}{jsLinkInternal.Link}");
                        var appUri = new Uri($"{App.AppURL}");
                        if (Uri.Compare(internalUri, appUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) != 0) break;
                        _ = Launcher.OpenAsync(internalUri);
                        break;
                    case "startPolling":
                        // SID exposes the session id the page passed in; logout resets it to an
                        // empty string.
                        SID = jsAction.data;
                        _longPollingService.Start(jsAction.data);
                        break;
                    case "logout":
                        SID = "";
                        _longPollingService.Stop();
                        break;
                    case "setNotification":
                        var config = HelperSerialization.JSONDeserialization<NotificationConfig>(jsAction.data);
                        // A single config is wrapped in a one-element array so both notification
                        // actions use the same service call.
                        _longPollingService.SetNotificationsConfig(new[] { config });
                        break;
                    case "setNotifications":
                        var configs = HelperSerialization.JSONDeserialization<NotificationConfig[]>(jsAction.data);
                        _longPollingService.SetNotificationsConfig(configs);
                        break;
                    case "test":
                        break;
                }
            }
            catch (UriFormatException)
            {
                // Unparsable links are dropped silently; every other failure, including bad JSON
                // in data, is reported.
                return;
            }
            catch (Exception e)
            {
                App.SendReport(e, "!!!HandlerOnJSAction: ");
            }
        }

        private string _apkVersionOnServer = "";
        private HybridWebView _hybridWebView;
        /// <summary>
        /// Starts at construction, so before any Stop a Refresh only rebuilds after three minutes
        /// of page lifetime or with a hard reset.
        /// </summary>
        private DateTime _lastStopTime = DateTime.Now;

        public void InitVersion(string data = null)
        {
#pragma warning disable 4014
            // The task is not awaited, hence warning 4014 is suppressed; the caller continues at
            // once.
            Task.Run(async () => await LoadVersionAsync(data));
#pragma warning restore 4014
        }

        public void Refresh(bool withHardReset = false)
        {
            // Awake runs synchronously on the caller's thread before the background version check
            // starts.
            _longPollingService.Awake();
#pragma warning disable 4014
            Task.Run(async () => await RefreshVersionAsync(withHardReset));
#pragma warning restore 4014
        }
        public void Stop()
        {
            _longPollingService.InSleepMode();
            // RefreshVersionAsync measures elapsed time from this moment.
            _lastStopTime = DateTime.Now;
        }

        private class JSExternalLink
        {
            public string Link { get; set; }
        }

        /// <summary>
        /// On a version mismatch the page's needUpdate() runs and loading stops; on a fetch failure
        /// the error shows for 1.5 seconds and the app page still loads. A non-empty data becomes
        /// the query string, e.g. "a=1" gives .../app/index117.html?a=1.
        /// </summary>
        private async Task LoadVersionAsync(string data = null)
        {
            try
            {
                var localHtml = DependencyService.Get<IBaseUrl>().GetLocalWebAppData();
                // Versions are compared as exact strings, so any difference in the response body,
                // even whitespace, counts as a mismatch.
                _apkVersionOnServer = await App.HTTPClient.GetStringAsync(App.AppURL + "/apk_version.txt");

                if (App.ApkVersion != _apkVersionOnServer)
                {
                    await _hybridWebView.EvaluateJavascript("needUpdate();");
                    return;
                }
            }
            catch (Exception e)
            {
                await _hybridWebView.EvaluateJavascript("document.querySelector('h1').innerText='Ошибка соединения';");
                // JsonSerializer.Serialize yields a quoted, escaped string literal, so quotes in
                // the message cannot break the script.
                await _hybridWebView.EvaluateJavascript("document.querySelector('p').innerText=" + JsonSerializer.Serialize(e.Message) + ";");
                await Task.Delay(1500);
            }

            try
            {
                // BeginInvokeOnMainThread queues the lambda and returns, so exceptions thrown
                // inside it occur later on the main thread, outside this try.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (string.IsNullOrEmpty(data))
                    {
                        _hybridWebView = new HybridWebView { Uri = DependencyService.Get<IBaseUrl>().GetAssets() + "/app/index117.html" };
                    }
                    else
                    {
                        _hybridWebView = new HybridWebView { Uri = DependencyService.Get<IBaseUrl>().GetAssets() + "/app/index117.html?" + data };
                    }
                    _hybridWebView.OnJSAction += HandlerOnJSAction;
                    _hybridWebView.OnNavHistory += HandlerOnNavigated;
                    Content = _hybridWebView;
                });
            }
            catch (Exception e)
            {
                await _hybridWebView.EvaluateJavascript("document.querySelector('h1').innerText='Ошибка загрузки';");
                await _hybridWebView.EvaluateJavascript("document.querySelector('p').innerText=" + JsonSerializer.Serialize(e.Message) + ";");
            }
        }

        /// <summary>
        /// Same version check as LoadVersionAsync, but a mismatch shows the start page again, and a
        /// match rebuilds the app page only after a long pause or a hard reset.
        /// </summary>
        private async Task RefreshVersionAsync(bool withHardReset = false)
        {
            try
            {
                var localHtml = DependencyService.Get<IBaseUrl>().GetLocalWebAppData();
                _apkVersionOnServer = await App.HTTPClient.GetStringAsync(App.AppURL + "/apk_version.txt");

                if (App.ApkVersion != _apkVersionOnServer)
                {
                    // Awaited so _hybridWebView already refers to the new view before script runs
                    // in it.
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        _hybridWebView = new HybridWebView { Uri = DependencyService.Get<IBaseUrl>().GetAssets() + "/index.html" };
                        _hybridWebView.OnJSAction += HandlerOnJSAction;
                        _hybridWebView.OnNavHistory += HandlerOnNavigated;
                        Content = _hybridWebView;
                    });
                    // The replacement has been shown on the main thread. The delay gives the new
                    // view time to load the start page before the script runs in it.
                    await Task.Delay(1000);
                    await _hybridWebView.EvaluateJavascript("needUpdate();");
                    return;
                }

                // Example: Stop at 10:00 and Refresh at 10:04 is four minutes, over three, so the
                // view is rebuilt; at 10:02 only withHardReset rebuilds it.
                if ((DateTime.Now - _lastStopTime) > TimeSpan.FromMinutes(3) | withHardReset)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        _hybridWebView = new HybridWebView { Uri = DependencyService.Get<IBaseUrl>().GetAssets() + "/app/index117.html" };
                        _hybridWebView.OnJSAction += HandlerOnJSAction;
                        _hybridWebView.OnNavHistory += HandlerOnNavigated;
                        Content = _hybridWebView;
                    });
                }
            }
            catch (Exception e)
            {
                // The error text goes to whichever view _hybridWebView refers to at that moment.
                await _hybridWebView.EvaluateJavascript("document.querySelector('h1').innerText='Ошибка соединения';");
                await _hybridWebView.EvaluateJavascript("document.querySelector('p').innerText=" + JsonSerializer.Serialize(e.Message) + ";");
            }
        }
    }
}
