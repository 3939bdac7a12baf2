// Stand-in for the Android device and system that the app runs on: it starts activities and
// services, drives their lifecycle, runs the main thread's queue, shows a page's content through its
// renderer, and takes the user's commands (Command). What it does is printed, each line "[host] ...".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public class Host
    {
        private readonly BlockingCollection<System.Action> _mainQueue = new BlockingCollection<System.Action>();
        private readonly int _mainThreadId = Environment.CurrentManagedThreadId;
        private readonly List<string> _printed = new List<string>();
        private readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();
        private (string[] Permissions, int RequestCode)? _permissionRequest;
        private (Activity Activity, int RequestCode)? _resultRequest;
        private int _startId;
        private bool _quit;

        /// <summary>
        /// A new device: the thread that makes it is its main thread.
        /// </summary>
        public Host()
        {
            Current = this;
            Android.App.Application.Context = new Android.App.Application();
        }

        public static Host Current { get; private set; }
        public NotificationManager NotificationManager { get; } = new NotificationManager();
        internal HashSet<string> GrantedPermissions { get; } = new HashSet<string>();
        public Activity Activity { get; private set; }

        /// <summary>
        /// The web view that shows the current activity's page.
        /// </summary>
        public Android.Webkit.WebView WebView { get; private set; }

        public bool OnMainThread => Environment.CurrentManagedThreadId == _mainThreadId;

        public string[] Printed
        {
            get { lock (_printed) return _printed.ToArray(); }
        }

        public static void Print(string line)
        {
            lock (Current._printed) Current._printed.Add(line);
            Console.WriteLine("[host] " + line);
        }

        public void Post(System.Action action) => _mainQueue.Add(action);

        /// <summary>
        /// Runs the main thread's queue until quit.
        /// </summary>
        public void Run()
        {
            while (!_quit) RunOne(TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Runs the main thread's queue until done() holds; false when the time runs out first.
        /// </summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!done())
            {
                if (DateTime.UtcNow > end) return false;
                RunOne(TimeSpan.FromMilliseconds(20));
            }

            return true;
        }

        private void RunOne(TimeSpan wait)
        {
            if (!_mainQueue.TryTake(out var action, wait)) return;
            try
            {
                action();
            }
            catch (Exception e)
            {
                Print("error: " + e);
            }
        }

        /// <summary>
        /// Starts the app's MainLauncher activity, with a deep link when one is given.
        /// </summary>
        public void LaunchMain(Assembly app, string deepLink = null)
        {
            var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Android.App.Application.Context, main);
            if (deepLink != null) intent.SetData(Android.Net.Uri.Parse(deepLink));
            Launch(intent);
        }

        /// <summary>
        /// Starts the intent's activity: create, start, resume; then the user grants what it asked for.
        /// </summary>
        public void Launch(Intent intent)
        {
            Print($"start {intent.Component.Name} {intent.Data}".TrimEnd());
            Activity = (Activity)Activator.CreateInstance(intent.Component);
            Activity.Intent = intent;
            Activity.Create();
            Activity.Start();
            Activity.Resume();

            // Each pending permission request is granted here at the next launch, without asking;
            // Android shows the user a prompt, which may be denied.
            if (_permissionRequest is { } request)
            {
                _permissionRequest = null;
                Print("permission granted: " + string.Join(" ", request.Permissions));
                Activity.OnRequestPermissionsResult(request.RequestCode, request.Permissions, request.Permissions.Select(p => Permission.Granted).ToArray());
            }
        }

        internal void RequestPermissions(string[] permissions, int requestCode) => _permissionRequest = (permissions, requestCode);

        internal void StartActivityForResult(Activity activity, Intent intent, int requestCode)
        {
            _resultRequest = (activity, requestCode);
            Print($"chooser open ({intent.Action}, request {requestCode})");
        }

        internal void Finish(Activity activity)
        {
            Print("finish " + activity.GetType().Name);
            if (activity == Activity) _quit = true;
        }

        internal void StartService(Intent intent)
        {
            if (!_services.TryGetValue(intent.Component, out var service))
            {
                service = (Service)Activator.CreateInstance(intent.Component);
                _services[intent.Component] = service;
                service.OnCreate();
            }

            var result = service.OnStartCommand(intent, 0, ++_startId);
            Print($"service {intent.Component.Name} started ({result})");
        }

        /// <summary>
        /// Shows a page: a ContentPage's Content through its renderer, again whenever Content changes.
        /// </summary>
        internal void Show(Activity activity, Page page)
        {
            if (!(page is ContentPage contentPage)) return;

            Render(activity, contentPage.Content);
            contentPage.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ContentPage.Content)) Render(activity, contentPage.Content);
            };
        }

        private void Render(Activity activity, View view)
        {
            var renderer = Activator.CreateInstance(Registrar.Registered.GetHandlerType(view.GetType()), activity) as WebViewRenderer;
            renderer.SetElement((Xamarin.Forms.WebView)view);
            if (activity == Activity) WebView = renderer.Control;
        }

        /// <summary>
        /// One command of the user's (see README.md): a line starting "{" is the page calling
        /// jsBridge.invokeAction(line).
        /// </summary>
        public void Command(string line)
        {
            line = line.Trim();
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (line.StartsWith("{"))
            {
                WebView.CallInterface("jsBridge", "invokeAction", line);
                return;
            }

            switch (words.FirstOrDefault())
            {
                case "back":
                    Activity.OnBackPressed();
                    break;
                case "sleep":
                    Activity.Pause();
                    Activity.Stop();
                    break;
                case "resume":
                    Activity.Restart();
                    Activity.Start();
                    Activity.Resume();
                    break;
                case "nav":
                    Print("page went to " + words[1]);
                    WebView.Navigated(words[1]);
                    break;
                case "upload":
                    WebView.ShowFileChooser();
                    break;
                case "pick":
                    var uris = words.Skip(1).Select(Android.Net.Uri.Parse).ToArray();
                    AnswerChooser(Result.Ok, uris.Length == 1 ? new Intent().SetData(uris[0]) : new Intent { ClipData = new ClipData(uris) });
                    break;
                case "cancel":
                    AnswerChooser(Result.Canceled, null);
                    break;
                case "tap":
                    Tap(int.Parse(words[1]));
                    break;
                case "quit":
                    _quit = true;
                    break;
                default:
                    Print("error: unknown command " + line);
                    break;
            }
        }

        private void AnswerChooser(Result result, Intent data)
        {
            if (!(_resultRequest is { } request))
            {
                Print("error: no chooser is open");
                return;
            }

            _resultRequest = null;
            request.Activity.ActivityResult(request.RequestCode, result, data);
        }

        private void Tap(int id)
        {
            if (!NotificationManager.Shown.TryGetValue(id, out var notification))
            {
                Print($"error: no notification {id}");
                return;
            }

            Print($"tap notification {id}");
            Launch(notification.ContentIntent.Intent);
        }
    }
}
