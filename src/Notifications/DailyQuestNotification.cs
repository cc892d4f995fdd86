/*
 * Value carrying a quest label with previous, current and target progress. DailyQuestNotifItem
 * divides previous and current by target to get the start and end fill of its animated bar. As a
 * struct it is boxed when passed as INotification.
 */
namespace Notifications
{
    public struct DailyQuestNotification : INotification
    {
        string _quest;

        int _previousProgress;
        int _currentProgress;
        int _targetProgress;

        public DailyQuestNotification(string quest, int previous, int current, int target)
        {
            _quest = quest;
            _previousProgress = previous;
            _currentProgress = current;
            _targetProgress = target;
        }

        public string Quest { get => _quest; }

        public int PreviousProgress { get => _previousProgress; }
        public int CurrentProgress { get => _currentProgress; }
        public int TargetProgress { get => _targetProgress; }

        public NotificationType GetNotificationType()
        {
            return NotificationType.DAILY_QUEST;
        }
    }
}
