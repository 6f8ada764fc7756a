// Stand-in for the device's notification service behind the Simple Android Notifications asset
// (Assets.SimpleAndroidNotifications.NotificationManager); there is no device here, so it keeps
// the scheduled notifications in a list and logs each one scheduled or cancelled.
using System;
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
    public class ScheduledNotification
    {
        public int Id;
        public DateTime FireTime;
        public string Title;
        public string Message;
        // Zero for a one-time notification.
        public TimeSpan RepeatInterval;
    }

    public static class NotificationManager
    {
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        // Like the device, a new notification with an id already scheduled replaces the old one.
        public static void Send(int id, TimeSpan delay, string title, string message, TimeSpan repeatInterval = default(TimeSpan))
        {
            lock (Scheduled)
            {
                Scheduled.RemoveAll(n => n.Id == id);
                Scheduled.Add(new ScheduledNotification { Id = id, FireTime = DateTime.Now + delay, Title = title, Message = message, RepeatInterval = repeatInterval });
            }
            UnityEngine.Debug.Log("notification " + id + " scheduled in " + delay + (repeatInterval > TimeSpan.Zero ? ", every " + repeatInterval : "") + ": " + title + " | " + message);
        }

        public static void Cancel(int id)
        {
            lock (Scheduled)
            {
                if (Scheduled.RemoveAll(n => n.Id == id) > 0) UnityEngine.Debug.Log("notification " + id + " cancelled");
            }
        }

        public static void CancelAll()
        {
            lock (Scheduled)
            {
                if (Scheduled.Count > 0) UnityEngine.Debug.Log("notifications " + string.Join(",", Scheduled.ConvertAll(n => n.Id)) + " cancelled");
                Scheduled.Clear();
            }
        }
    }
}
