/*
 * A WebView subclass that bridges page script and app code: InvokeAction turns a raw JSON string
 * into a JSAction and raises OnJSAction, and InvokeNavHistory forwards URL changes through
 * OnNavHistory. Bindable properties carry the start Uri and a file-access flag. EvaluateJavascript
 * holds a function, bound OneWayToSource, that runs a script string and returns its result;
 * LoadingPage calls it to drive the page.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObriVex.Components
{
    public class HybridWebView : WebView
    {
        /// <summary>
        /// Message shape from page script: JSON keys must be exactly "action" and "data", since
        /// System.Text.Json matches property names case-sensitively by default.
        /// </summary>
        public class JSAction
        {
            public string action { get; set; }
            public string data { get; set; }
        }
        
        public delegate void NavHistoryDelegate(string url);
        public event NavHistoryDelegate OnNavHistory;

        public delegate void JSActionResultDelegate(JSAction jsAction);
        public event JSActionResultDelegate OnJSAction;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(HybridWebView), defaultValue: default(string));

        public string Test { get; set; }

        public static BindableProperty AllowFileAccessProperty = BindableProperty.Create(propertyName: "AllowFileAccess", returnType: typeof(bool), declaringType: typeof(HybridWebView), defaultValue: null);

        /// <summary>
        /// With OneWayToSource, a binding pushes this property's value to the source and never
        /// reads from it.
        /// </summary>
        public static BindableProperty EvaluateJavascriptProperty = BindableProperty.Create(declaringType: typeof(HybridWebView), propertyName: "EvaluateJavascript", returnType: typeof(Func<string, Task<string>>), defaultBindingMode: BindingMode.OneWayToSource);

        public Func<string, Task<string>> EvaluateJavascript
        {
            get => (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty);
            set => SetValue(EvaluateJavascriptProperty, value);
        }
        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public bool AllowFileAccess
        {
            get => (bool)GetValue(AllowFileAccessProperty);
            set => SetValue(AllowFileAccessProperty, value);
        }

        /// <summary>
        /// Only OnJSAction handlers are dropped; OnNavHistory subscribers stay attached.
        /// </summary>
        public void Cleanup()
        {
            OnJSAction = null;
        }

        public void InvokeAction(string data)
        {
            JSAction toReturn;
            try
            {
                // Malformed JSON makes Deserialize throw and the message is dropped silently; the
                // JSON literal null yields a null JSAction that is still passed on.
                toReturn = JsonSerializer.Deserialize<JSAction>(data);
            }
            catch (Exception)
            {
                return;
            }

            // With no subscribers the parsed action is discarded.
            if (OnJSAction == null) return;

            OnJSAction(toReturn);
        }

        /// <summary>
        /// Raises OnNavHistory; the platform renderer calls it when the page's URL changes.
        /// </summary>
        public void InvokeNavHistory(string url)
        {
            OnNavHistory?.Invoke(url);
        }

    }

}
