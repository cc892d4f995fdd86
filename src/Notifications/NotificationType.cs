namespace Notifications
{
    /// <summary>
    /// The kinds of pop-up notification; each has its own item frame.
    /// </summary>
    public enum NotificationType
    {
        ACHIEVEMENT,
        DAILY_QUEST
    }
}
