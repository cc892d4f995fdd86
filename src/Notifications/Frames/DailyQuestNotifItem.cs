/*
 * Progress frame for daily quest notifications, driven in three steps by NotificationManager.
 * AssignNotificationValues stores the quest text and progress numbers. Prepare turns them into
 * fill fractions and shows the starting state. OnShow then starts Update's animation, which moves
 * the fill linearly from start to end over FILL_TIME seconds and finally snaps to the target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Notifications.Frames
{
    public class DailyQuestNotifItem : NotificationItemFrame
    {
        const float FILL_TIME = 0.5f;

        [SerializeField] private Text _questTask = null;
        [SerializeField] private RivrUpgradeProgressBar _progressBar = null;

        int _startProgress;
        int _endProgress;
        int _maxProgress;

        bool _animate;

        float _fillStartingValue;
        float _fillTargetValue;
        float _fillDiffValue;

        float _currentFillTimer;

        public override void AssignNotificationValues(INotification notification)
        {
            base.AssignNotificationValues(notification);

            System.Type t = notification.GetType();
            // Exact type match only; on mismatch the previously stored values stay in place.
            if(t != typeof(DailyQuestNotification))
            {
                Debug.LogError("Invalid Notification Type!", this.gameObject);
                return;
            }

            DailyQuestNotification v = (DailyQuestNotification)notification;
            _questTask.text = v.Quest;

            _startProgress = v.PreviousProgress;
            _endProgress = v.CurrentProgress;
            _maxProgress = v.TargetProgress;

            _animate = false;
        }

        public override void Prepare()
        {
            base.Prepare();

            _animate = false;

            // Previous 2, current 5 and target 10 give fills 0.2 to 0.5. A target of 0 gives
            // non-finite fractions.
            _fillStartingValue = (float)_startProgress / _maxProgress;
            _fillTargetValue = (float)_endProgress / _maxProgress;

            _fillDiffValue = _fillTargetValue - _fillStartingValue;

            _currentFillTimer = 0f;

            _progressBar.SetProgress(_startProgress, _maxProgress);
            _progressBar.SetProgressBarFill(_fillStartingValue);
        }

        public override void OnShow()
        {
            base.OnShow();

            _animate = true;
        }

        private void Update()
        {
            if (_animate)
            {
                _currentFillTimer += Time.deltaTime;

                // The last step sets the exact target, so a timer that overshoots FILL_TIME still
                // ends on the final value.
                if(_currentFillTimer >= FILL_TIME)
                {
                    _animate = false;

                    _progressBar.SetProgressBarFill(_fillTargetValue);
                    _progressBar.SetProgressTextOnly(Mathf.FloorToInt(_fillTargetValue * _maxProgress), _maxProgress);
                }
                else
                {
                    // At 0.25 s of 0.5 s, going from 0.2 to 0.5, the fill is 0.35 and the text
                    // shows floor(3.5) = 3 of 10.
                    float tFill = _fillStartingValue + (_fillDiffValue * (_currentFillTimer / FILL_TIME));
                    _progressBar.SetProgressBarFill(tFill);
                    _progressBar.SetProgressTextOnly(Mathf.FloorToInt(tFill * _maxProgress), _maxProgress);
                }
            }
        }
    }
}
