/*
 * Carries an achievement name that NotificationManager routes, by its ACHIEVEMENT type, to an
 * AchievementNotifItem frame for display.
 */
namespace Notifications
{
    public class AchievementNotification : INotification
    {
        string _name;

        public AchievementNotification(string name)
        {
            _name = name;
        }

        public string Name { get => _name; }

        public NotificationType GetNotificationType()
        {
            return NotificationType.ACHIEVEMENT;
        }
    }
}
