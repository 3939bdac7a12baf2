/*
 * The launcher activity that sets up and starts the Forms app. OnCreate creates the shared
 * five-second HttpClient, hooks global exception reporting, and sets lock-screen and
 * keep-screen-on window flags. It then initializes Essentials and Forms, waits for the microphone
 * prompt, and starts the app with the launch URI's query. After that it sets up notifications,
 * cancels the notification that opened it, and starts the event service. OnActivityResult returns
 * images picked through PhotoUtils to the static mUploadMessage callback, and
 * OnRequestPermissionsResult completes Essentials permission requests.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Android.Views.Animations.Animation;

namespace ObriVex.Droid
{
    [Activity(Label = "GIO", Icon = "@mipmap/icon", Theme="@style/MainTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Request code shared with PhotoUtils, so OnActivityResult can tell chooser results apart;
        /// results with any other code are ignored.
        /// </summary>
        public static int FILECHOOSER_RESULTCODE = 1;
        /// <summary>
        /// Pending chooser callback, assigned outside this file; it is cleared only after a
        /// non-empty selection is delivered, while empty answers leave it set.
        /// </summary>
        public static Android.Webkit.IValueCallback mUploadMessage;
        private App _app;
        /// <summary>
        /// Assigned in OnCreate so other code can reach the running activity statically.
        /// </summary>
        public static MainActivity Inst { get; set; }

        /// <summary>
        /// Because this is async void, Android regains control at the first await, and the app is
        /// created only after the permission prompt finishes; any failure is reported instead of
        /// crashing.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // Recreated on every OnCreate, and any request taking longer than five seconds times
            // out.
            App.HTTPClient = new HttpClient(new Xamarin.Android.Net.AndroidClientHandler())
            {
                Timeout = TimeSpan.FromSeconds(5)
            };

            try
            {
                base.OnCreate(savedInstanceState);
                AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                {
                    App.SendReport((System.Exception)e.ExceptionObject, "!!!Global AppDomain.CurrentDomain.UnhandledException :");
                };
                TaskScheduler.UnobservedTaskException += (sender, e) =>
                {
                    App.SendReport(e.Exception, "!!!Global TaskScheduler.UnobservedTaskException :");
                };
                Inst = this; // singleton
                // Passing the same value as both flags and mask turns on exactly these two flags
                // and leaves the other window flags untouched.
                var windowFlags = WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.KeepScreenOn;
                this.Window.SetFlags(windowFlags, windowFlags);

                Platform.Init(this, savedInstanceState);
                global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
                // Awaited, so the app is not constructed until the microphone prompt is answered.
                await CheckAndRequestMicrophonePermission();
                _app = new App();
                string initString = "";
                // When launched from a URI, its still-encoded query is passed to the app and
                // stored; otherwise the app starts with an empty string.
                if(Inst.Intent != null && Inst.Intent.Data != null)
                {
                    initString = Inst.Intent.Data.EncodedQuery;
                    App.LastInitData = initString;
                }
                LoadApplication(_app);
                _app.StartIfNotStarted(initString);

                // Customize notification on tap
                CreateNotificationChannel();
                var notificationManager = DependencyService.Get<ObriVex.Notifications.INotificationManager>();
                notificationManager.Initialize();

                if (Inst.Intent!=null)
                {
                    // A tapped notification carries its id in the intent, and 0 is the default
                    // when it is absent, so nothing is cancelled then.
                    int notificationId = Inst.Intent.GetIntExtra(AndroidNotificationManager.NotificationIdKey, 0);
                    if (notificationId != 0)
                        notificationManager.CancelNotification(notificationId);
                }

                StartService(new Intent(this, typeof(Services.ServerSendEventsService)));
            }
            catch(System.Exception ex)
            {
                App.SendReport(ex, "!!!OnCreate :");
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            App.SendReport(e.ExceptionObject as System.Exception, "!!!CurrentDomain_UnhandledException :");
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            // Only chooser results are handled, and with no waiting callback there is no one to
            // answer.
            if (requestCode == FILECHOOSER_RESULTCODE)
            {
                if (null == mUploadMessage)
                    return;
                if(intent == null) // нажали кнопка назад
                {
                    // An empty array tells the web callback that nothing was chosen.
                    mUploadMessage.OnReceiveValue(new Android.Net.Uri[] { });
                    return;
                }

                // A single pick arrives in Data, and a multiple pick arrives in ClipData instead.
                if (intent.Data != null) // one
                {
                    Android.Net.Uri result = intent.Data;
                    if (result == null)
                    {
                        mUploadMessage.OnReceiveValue(new Android.Net.Uri[] { });
                        return;
                    }
                    mUploadMessage.OnReceiveValue(new Android.Net.Uri[] { result });
                    mUploadMessage = null;
                }
                else if(intent.ClipData != null) // множественный выбор
                {
                    List<Android.Net.Uri> results = new List<Android.Net.Uri>();
                    // For example, picking three images gives ItemCount 3 and an array of three
                    // URIs.
                    for (int i = 0; i < intent.ClipData.ItemCount; i++)
                        results.Add(intent.ClipData.GetItemAt(i).Uri);

                    if (results.Count == 0)
                    {
                        mUploadMessage.OnReceiveValue(new Android.Net.Uri[] { });
                        return;
                    }
                    mUploadMessage.OnReceiveValue(results.ToArray());
                    mUploadMessage = null;
                }
                else
                    mUploadMessage.OnReceiveValue(new Android.Net.Uri[] { }); // nothing
                
            }
        }

        public async Task<PermissionStatus> CheckAndRequestMicrophonePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
            if (status == PermissionStatus.Granted)
            {
                return status;
            }

            // On Android the platform is never iOS, so any status other than Granted leads to a
            // request.
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }


            // The answer reaches this await through OnRequestPermissionsResult, which forwards it
            // to Essentials.
            status = await Permissions.RequestAsync<Permissions.Microphone>();

            
            return status;
        }


        private void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // The id must match AndroidNotificationManager.ChannelId so posted notifications land
            // here; creating it again on each launch with the same id does not add a second
            // channel.
            var channel = new NotificationChannel(AndroidNotificationManager.ChannelId, "General2", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };
            // Durations are in milliseconds: wait 1000, vibrate 500, then pause 1000.
            channel.SetVibrationPattern(new long[] { 1000, 500, 1000 });

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// The base method is not called, so the app decides what back does; before the app exists,
        /// back does nothing.
        /// </summary>
        public override void OnBackPressed()
        {
            if (_app != null)
                _app.OnBackBtnClicked();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials needs this forwarding for its RequestAsync calls to complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
