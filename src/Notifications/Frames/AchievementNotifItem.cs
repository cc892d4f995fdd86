/*
 * Frame that shows an achievement's name. AssignNotificationValues requires the notification's
 * exact runtime type to be AchievementNotification, and otherwise logs an error and leaves the
 * text unchanged. OnShow adds nothing to the base behaviour.
 */
using Notifications;
using UnityEngine.UI;
using UnityEngine;

namespace Notifications.Frames
{
    public class AchievementNotifItem : NotificationItemFrame
    {
        [SerializeField] private Text _questName = null;

        public override void AssignNotificationValues(INotification notification)
        {
            base.AssignNotificationValues(notification);

            System.Type t = notification.GetType();
            if (t != typeof(AchievementNotification))
            {
                Debug.LogError("Invalid Notification Type!", this.gameObject);
                return;
            }

            AchievementNotification v = (AchievementNotification)notification;
            _questName.text = v.Name;
        }

        public override void OnShow()
        {
            base.OnShow();
        }
    }
}
