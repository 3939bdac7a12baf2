// Stand-in for Android.Webkit of Mono.Android: a WebView with no page engine. It prints what it is
// asked to load and run, keeps a history and the page's JavaScript interfaces, and lets the host act
// as the page (AndroidHost.Host.Command).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using AndroidHost;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void DoUpdateVisitedHistory(WebView view, string url, bool isReload) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public class FileChooserParams
        {
        }
    }

    public class WebView : Java.Lang.Object
    {
        public const string AssetPrefix = "file:///android_asset/";

        private readonly List<string> _history = new List<string>();
        private readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        private WebViewClient _client;
        private WebChromeClient _chromeClient;

        public WebView(Context context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => _history.LastOrDefault();

        public void SetWebViewClient(WebViewClient client) => _client = client;
        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => _interfaces[interfaceName] = obj;

        public void LoadUrl(string url)
        {
            Host.Print("load " + url);
            if (url.StartsWith(AssetPrefix) && !File.Exists(Path.Combine(AppContext.BaseDirectory, "Assets", url.Substring(AssetPrefix.Length).Split('?')[0])))
            {
                Host.Print("error: no such asset " + url);
            }

            Navigated(url);
        }

        /// <summary>
        /// The page goes to another URL by itself (a link or a script).
        /// </summary>
        internal void Navigated(string url)
        {
            _history.Add(url);
            _client?.DoUpdateVisitedHistory(this, url, false);
        }

        public bool CanGoBack() => _history.Count > 1;

        public void GoBack()
        {
            if (!CanGoBack()) return;
            _history.RemoveAt(_history.Count - 1);
            Host.Print("back to " + Url);
            _client?.DoUpdateVisitedHistory(this, Url, false);
        }

        /// <summary>
        /// There is no script engine: the script is printed and its result is null.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Host.Print("script " + script);
            resultCallback?.OnReceiveValue(null);
        }

        /// <summary>
        /// The page calls name.method(argument) on a JavaScript interface.
        /// </summary>
        internal void CallInterface(string name, string method, string argument)
        {
            if (!Settings.JavaScriptEnabled || !_interfaces.TryGetValue(name, out var obj))
            {
                Host.Print($"error: no JavaScript interface {name}");
                return;
            }

            obj.GetType().GetMethods()
                .First(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method)
                .Invoke(obj, new object[] { argument });
        }

        /// <summary>
        /// The page's file input is clicked: the chrome client is asked, and the files it answers are printed.
        /// </summary>
        internal void ShowFileChooser()
        {
            if (_chromeClient == null || !_chromeClient.OnShowFileChooser(this, new FilesCallback(), new WebChromeClient.FileChooserParams()))
            {
                Host.Print("error: the file input has no chooser");
            }
        }

        private class FilesCallback : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value)
            {
                var files = value is Java.Lang.ObjectArray array ? array.Items : new Java.Lang.Object[0];
                Host.Print("page got files: " + (files.Length == 0 ? "none" : string.Join(" ", files.Select(f => f.ToString()))));
            }
        }
    }
}
