// Stand-in for Xamarin.Essentials (its served reference build throws for Launcher, Permissions and
// DeviceInfo and has no Android Platform): what the project calls, answered by the device stand-in.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidHost;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            // Only prints the URI here; Xamarin.Essentials hands it to the system to open in
            // another app.
            Host.Print("open " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Granted = 3
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            internal abstract string AndroidPermission { get; }
        }

        public class Microphone : BasePermission
        {
            internal override string AndroidPermission => "android.permission.RECORD_AUDIO";
        }

        /// <summary>
        /// Unknown until the permission has been requested and granted.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            var granted = Host.Current.GrantedPermissions.Contains(new TPermission().AndroidPermission);
            return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Unknown);
        }

        /// <summary>
        /// Asks the user; completes when the activity hands the answer to Platform.OnRequestPermissionsResult.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Platform.RequestPermission(new TPermission().AndroidPermission);
        }
    }

    public class DevicePlatform
    {
        public static readonly DevicePlatform Android = new DevicePlatform();
        public static readonly DevicePlatform iOS = new DevicePlatform();
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class Platform
    {
        private const int PermissionRequestCode = 100;
        private static TaskCompletionSource<PermissionStatus> _pendingRequest;

        /// <summary>
        /// Empty here; Xamarin.Essentials keeps the given activity for later calls.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        internal static Task<PermissionStatus> RequestPermission(string permission)
        {
            _pendingRequest = new TaskCompletionSource<PermissionStatus>();
            Host.Current.RequestPermissions(new[] { permission }, PermissionRequestCode);
            return _pendingRequest.Task;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode != PermissionRequestCode || _pendingRequest == null) return;

            for (int i = 0; i < permissions.Length; i++)
            {
                if (grantResults[i] == Permission.Granted) Host.Current.GrantedPermissions.Add(permissions[i]);
            }

            var request = _pendingRequest;
            _pendingRequest = null;
            request.SetResult(grantResults.All(g => g == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }
    }
}
