namespace Notifications
{
    /// <summary>
    /// Something the NotificationManager shows; the type picks the frame that shows it.
    /// </summary>
    public interface INotification
    {
        NotificationType GetNotificationType();
    }
}
