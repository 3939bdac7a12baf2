using System.Threading.Tasks;
using Android.Content;
using Android.Webkit;
using Java.Interop;
using ObriVex.Components;
using ObriVex.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(HybridWebViewRenderer))]
namespace ObriVex.Droid
{
    /// <summary>
    /// Shows a HybridWebView: the page's jsBridge.invokeAction(json) reaches InvokeAction, URL changes
    /// reach InvokeNavHistory, and EvaluateJavascript runs a script in the page.
    /// </summary>
    public class HybridWebViewRenderer : WebViewRenderer
    {
        public HybridWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // A null NewElement means the view is being detached, so there is nothing to wire up.
            if (e.NewElement == null) return;

            var element = (HybridWebView)e.NewElement;
            // jsBridge and EvaluateJavascript both need JavaScript on.
            Control.Settings.JavaScriptEnabled = true;
            Control.Settings.AllowFileAccess = element.AllowFileAccess;
            Control.SetWebViewClient(new HybridWebViewClient(element));
            Control.SetWebChromeClient(new FileChooserWebChromeClient());
            // The page reaches this as window.jsBridge. Only methods marked [JavascriptInterface]
            // are callable, and WebView calls them on a background thread, not the UI thread.
            Control.AddJavascriptInterface(new JSBridge(element), "jsBridge");
            // WebView requires EvaluateJavascript on the UI thread, so the call is posted there.
            // The task ends with the script's result as JSON text, or null.
            element.EvaluateJavascript = script =>
            {
                var result = new ValueCallback();
                Device.BeginInvokeOnMainThread(() => Control.EvaluateJavascript(script, result));
                return result.Task;
            };
            // Loaded last, so the first navigation already reaches the clients and the bridge.
            Control.LoadUrl(element.Uri);
        }

        private class ValueCallback : Java.Lang.Object, IValueCallback
        {
            private readonly TaskCompletionSource<string> _result = new TaskCompletionSource<string>();

            public Task<string> Task => _result.Task;

            public void OnReceiveValue(Java.Lang.Object value)
            {
                // TrySetResult, so a second callback doesn't throw.
                _result.TrySetResult(value?.ToString());
            }
        }

        private class HybridWebViewClient : WebViewClient
        {
            private readonly HybridWebView _element;

            public HybridWebViewClient(HybridWebView element)
            {
                _element = element;
            }

            /// <summary>
            /// Runs on every URL change, including in-page history changes, so CanGoBack stays
            /// current.
            /// </summary>
            public override void DoUpdateVisitedHistory(Android.Webkit.WebView view, string url, bool isReload)
            {
                ((IWebViewController)_element).CanGoBack = view.CanGoBack();
                _element.InvokeNavHistory(url);
            }
        }

        private class FileChooserWebChromeClient : WebChromeClient
        {
            public override bool OnShowFileChooser(Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
            {
                // Returning true promises an answer on filePathCallback, null when cancelled;
                // without one, the page's file input won't open again.
                MainActivity.mUploadMessage = filePathCallback;
                PhotoUtils.openFileChooseProcess(MainActivity.Inst);
                return true;
            }
        }
    }

    public class JSBridge : Java.Lang.Object
    {
        private readonly HybridWebView _element;

        public JSBridge(HybridWebView element)
        {
            _element = element;
        }

        /// <summary>
        /// The Export name must match the name the page calls.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            _element.InvokeAction(data);
        }
    }
}
