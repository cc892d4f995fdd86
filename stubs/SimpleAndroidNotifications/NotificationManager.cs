// Stand-in for Simple Android Notifications' NotificationManager (a device stand-in: nothing is shown; each
// notification sent is recorded in Scheduled for a test to read). NotificationParams is src's own file.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Daldedor,
    }

    public static class NotificationManager
    {
        /// <summary>Host/test-facing: one notification as it was sent.</summary>
        public class Record
        {
            public int Id;
            public TimeSpan Delay;
            public string Title;
            public string Message;
            public Color SmallIconColor;
            public NotificationIcon SmallIcon;
        }

        /// <summary>Host/test-facing: the notifications sent so far, oldest first.</summary>
        public static readonly List<Record> Scheduled = new List<Record>();

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Record record = new Record
            {
                Id = Scheduled.Count + 1,
                Delay = delay,
                Title = title,
                Message = message,
                SmallIconColor = smallIconColor,
                SmallIcon = smallIcon,
            };
            Scheduled.Add(record);
            return record.Id;
        }
    }
}
