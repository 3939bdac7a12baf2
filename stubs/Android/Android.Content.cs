// Stand-in for the parts of Mono.Android around the activity that the project uses: Context, Intent,
// Uri, Bundle, Build, Window and the attributes and enums its code names.
using System;
using System.Collections.Generic;
using AndroidHost;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        public object GetSystemService(string name) => name == NotificationService ? Host.Current.NotificationManager : null;

        public void StartService(Intent service) => Host.Current.StartService(service);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent() { }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; }
        public Type Component { get; }
        public Android.Net.Uri Data { get; private set; }
        public ClipData ClipData { get; internal set; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        /// <summary>
        /// SetType and AddCategory ignore their argument here; Android records the MIME type and
        /// category on the intent.
        /// </summary>
        public Intent SetType(string type) => this;
        public Intent AddCategory(string category) => this;
        public Intent PutExtra(string name, bool value) { _extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { _extras[name] = value; return this; }
        public Intent PutExtra(string name, Intent value) { _extras[name] = value; return this; }

        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra("android.intent.extra.INTENT", target);
    }

    public class ClipData
    {
        private readonly List<Item> _items = new List<Item>();

        public ClipData(IEnumerable<Android.Net.Uri> uris)
        {
            foreach (var uri in uris) _items.Add(new Item { Uri = uri });
        }

        public int ItemCount => _items.Count;
        public Item GetItemAt(int index) => _items[index];

        public class Item
        {
            public Android.Net.Uri Uri { get; internal set; }
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleTop = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048
    }

    public enum Permission
    {
        Granted = 0
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly System.Uri _uri;

        private Uri(System.Uri uri)
        {
            _uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString));

        /// <summary>
        /// The query as it stands in the URI, without '?'; null when there is none.
        /// </summary>
        public string EncodedQuery => _uri.Query.Length > 1 ? _uri.Query.Substring(1) : null;

        public override string ToString() => _uri.OriginalString;
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at 33 here; on Android it is the API level of the running device.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        ShowWhenLocked = 524288
    }

    public class Window
    {
        /// <summary>
        /// Does nothing here; Android applies the flags to the window.
        /// </summary>
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
    }
}

namespace Android.Views.Animations
{
    public class Animation
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

// MainActivity imports these two namespaces and uses none of their types: one type each lets the
// imports resolve.
namespace Android.Provider
{
    public class MediaStore
    {
    }
}

namespace Android.Hardware.Camera2
{
    public class CameraManager
    {
    }
}
