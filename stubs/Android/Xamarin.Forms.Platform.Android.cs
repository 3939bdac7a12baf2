// Stand-in for Xamarin.Forms.Platform.Android and Xamarin.Android.Net: Forms.Init, the activity that
// loads a Xamarin.Forms application, the WebView renderer base and the HTTP handler. Xamarin.Forms
// itself is the real package.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidHost;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Activity activity, Bundle bundle)
        {
            Device.PlatformServices = new HostPlatformServices(activity);
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private class HostSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class HostPlatformServices : IPlatformServices
        {
            private readonly Activity _activity;

            public HostPlatformServices(Activity activity)
            {
                _activity = activity;
            }

            public bool IsInvokeRequired => !Host.Current.OnMainThread;
            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Host.Current.Post(action);
            public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public void QuitApplication() => _activity.Finish();

            /// <summary>
            /// From here down, each call throws NotSupportedException here, where Xamarin.Forms on
            /// Android answers it.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Loads a Xamarin.Forms application and tells it of the activity's lifecycle: the start after
    /// create starts it, stop puts it to sleep and restart resumes it.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private Application _application;
        private bool _created;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _created = true;
        }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Host.Current.Show(this, application.MainPage);
        }

        protected override void OnStart()
        {
            if (_created && _application != null) _application.SendStart();
            _created = false;
        }

        protected override void OnStop() => _application?.SendSleep();

        protected override void OnRestart() => _application?.SendResume();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            // oldElement is dropped and there is no OldElement here, unlike Xamarin.Forms, which
            // keeps both.
            NewElement = newElement;
        }

        public TElement NewElement { get; }
    }

    public class WebViewRenderer
    {
        public WebViewRenderer(global::Android.Content.Context context)
        {
            Context = context;
        }

        protected global::Android.Content.Context Context { get; }
        public WebView Element { get; private set; }
        public global::Android.Webkit.WebView Control { get; private set; }

        internal void SetElement(WebView element)
        {
            Element = element;
            Control = new global::Android.Webkit.WebView(Context);
            ((IWebViewController)element).GoBackRequested += (sender, e) => Control.GoBack();
            OnElementChanged(new ElementChangedEventArgs<WebView>(null, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
        }
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>
    /// A plain managed HttpClientHandler here; Xamarin.Android's handler sends requests through
    /// Android's own HTTP stack.
    /// </summary>
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
