/*
 * Declares platform services LoadingPage resolves through DependencyService: asset and local data
 * locations, and a long-polling service to start, pause and configure.
 */
using ObriVex.Contents;
using ObriVex.Notifications;

namespace ObriVex.Components
{
    public interface IBaseUrl
    {
        string GetAssets();
        string GetLocalWebAppData();
    }

    public interface ILongPollingService
    {
        void Start(string sid);
        void Stop();
        void InSleepMode();
        void Awake();
        void SetNotificationsConfig(NotificationConfig[] configs);
    }
}
