/*
 * Contract for a platform notification service: initialize, schedule with an int result, cancel by
 * int id, receive events.
 */
using System;

namespace ObriVex.Notifications
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;

        void Initialize();
        int ScheduleNotification(string title, string message, string data);
        void ReceiveNotification(string title, string message);
        void CancelNotification(int id);
    }
}
