// Stand-in for the Android notifications plug-in: scheduled notifications are kept and printed; the start tells whether one opened the app.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationCallback
    {
    }

    public class ScheduledNotification
    {
        public TimeSpan Delay;
        public string Title;
        public string Message;
    }

    public static class NotificationManager
    {
        // Host-side switch: set by the start for --from-notification.
        public static bool OpenedFromNotification;

        // Kept across launches, as the device keeps them; only CancelAll clears them.
        private static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

        public static IReadOnlyList<ScheduledNotification> Scheduled
        {
            get { return scheduled; }
        }

        // The icon enums live in the game's copy of the plug-in, so any enum value is taken here.
        public static void Send(TimeSpan delay, string title, string message, Color smallIconColor, Enum smallIcon, bool silent = false)
        {
            scheduled.Add(new ScheduledNotification { Delay = delay, Title = title, Message = message });
            Console.WriteLine("Notification scheduled in " + delay + ": " + title + " - " + message);
        }

        public static void CancelAll()
        {
            scheduled.Clear();
            Console.WriteLine("Notifications cancelled");
        }

        public static NotificationCallback GetNotificationCallback()
        {
            return OpenedFromNotification ? new NotificationCallback() : null;
        }
    }
}
