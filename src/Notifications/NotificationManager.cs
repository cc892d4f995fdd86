/*
 * Shows queued notifications in groups of up to three, each in a pooled frame chosen by
 * notification type, under a four-state machine ticked every frame. The hidden state deactivates
 * the canvas and moves to process_queue when anything is queued. process_queue starts a coroutine
 * that moves up to three notifications, one per frame, into active frames and then signals success
 * or failure. The shown state sets the animator's Show integer to that count and counts down four
 * seconds before hiding. The hiding state triggers the hide animation and returns frames to their
 * pools. Animation events must call OnAnimationShowEnd and OnAnimationHideEnd to run the frames'
 * own show and to finish hiding.
 */
using Common.Fsm;
using Lanretor.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Notifications
{
    public class NotificationManager : SingletonBehaviour<NotificationManager>
    {
        /// <summary>
        /// Both the pool size per type and the most notifications shown at once.
        /// </summary>
        const int MAX_NOTIFICATIONS = 3;
        /// <summary>
        /// Seconds a group stays in the shown state before hiding begins.
        /// </summary>
        const float NOTIFICATION_DURATION = 4f;

        // Animation
        const string ANIM_SHOW = "Show";

        [SerializeField]
        private GameObject _canvas = null;

        [SerializeField]
        private Transform _uiOffset = null;
        [SerializeField]
        private Transform _notificationLayoutParent = null;
        [SerializeField]
        private Transform _notificationItemPoolParent = null;

        [SerializeField]
        private Animator _animation = null;

        /// <summary>
        /// Type-to-prefab entries read once at startup. A type listed twice makes Dictionary.Add
        /// throw.
        /// </summary>
        [SerializeField]
        private List<NotificationData> _notificationData = null;

        /// <summary>
        /// NotificationFrame Pool, per Type!
        /// </summary>
        Dictionary<NotificationType, List<Frames.NotificationItemFrame>> _notificationFramePool;
        /// <summary>
        /// Frames taken out of the pool and currently displayed, per type; moved back by
        /// ReturnActiveNotifications.
        /// </summary>
        Dictionary<NotificationType, List<Frames.NotificationItemFrame>> _activeNotificationFrames;

        /// <summary>
        /// Pending notifications in arrival order; each pass through process_queue takes up to
        /// three.
        /// </summary>
        Queue<INotification> _queue;

        /// <summary>
        /// Event Handler on the 'Show' Animation Ends. Will process more on the specific Item Frame
        /// Due to the structure of the animation - just simulate the 'Show' anim per item
        /// </summary>
        System.Action _onShowAnimations;

        /// <summary>
        /// Number of notifications currently shown
        /// </summary>
        int _activeNotifications;

        /// <summary>
        /// Built in SingleAwake and ticked from Update.
        /// </summary>
        Fsm _fsm;
        /// <summary>
        /// Event names sent to the state machine; STATE_HIDE also serves as the animator's hide
        /// trigger name.
        /// </summary>
        const string STATE_SHOW = "Show";
        const string STATE_HIDE = "Hide";
        const string STATE_HIDE_COMPLETE = "HideComplete";
        const string STATE_PROCESS_SUCCESS = "ProcessSuccess";
        const string STATE_PROCESS_FAILED = "ProcessFailed";

        private void PrepareFsm()
        {
            _fsm = new Fsm("NotificationFsm");

            FsmState hidden = _fsm.AddState("hidden");
            FsmState processQueue = _fsm.AddState("process_queue");
            FsmState shown = _fsm.AddState("shown");
            FsmState hiding = _fsm.AddState("hiding");

            // Add Actions
            hidden.AddAction(new FsmDelegateAction(
                hidden,
                (FsmState owner) => {
                    // To figure out to hide the entire canvas - need this for convienance
                    _canvas.SetActive(false);

                    // Re-entering hidden with items still queued moves on at once, so a queue
                    // longer than three is shown in successive groups.
                    if(_queue.Count > 0)
                    {
                        _fsm.SendEvent(STATE_SHOW);
                    }
                }
            ));

            processQueue.AddAction(new FsmDelegateAction(
                processQueue,
                (FsmState owner) => {
                    _canvas.SetActive(true);

                    // With an empty queue it goes straight back to hidden.
                    if (_queue.Count == 0)
                    {
                        owner.SendEvent(STATE_PROCESS_FAILED);
                        Debug.LogWarning("No Notification Found in Queue", this.gameObject);
                        return;
                    }

                    _activeNotifications = 0;
                    // The coroutine decides the next transition once it has filled the frames.
                    StartCoroutine(ProcessQueueRoutine());
                }
            ));

            {
                // Countdown shared by both delegates in this block and reset each time shown is
                // entered.
                float notificationDuration = 0;
                shown.AddAction(new FsmDelegateAction(
                    shown,
                    (FsmState owner) => {
                        // The animator integer tells the show animation how many slots to reveal.
                        _animation.SetInteger(ANIM_SHOW, _activeNotifications);
                        notificationDuration = NOTIFICATION_DURATION;
                    },
                    (FsmState owner) => {
                        notificationDuration -= Time.deltaTime;

                        if (notificationDuration <= 0)
                        {
                            owner.SendEvent(STATE_HIDE);
                        }
                    }
               ));
            }

            hiding.AddAction(new FsmDelegateAction(
                hiding,
                (FsmState owner) => {
                    // The hide animation must then call OnAnimationHideEnd to move on to hidden.
                    _animation.SetTrigger(STATE_HIDE);
                    _animation.SetInteger(ANIM_SHOW, 0);
                },
                (FsmState owner) => {
                   
                },
                (FsmState owner) => {
                    // The third delegate of hiding returns every active frame to its pool.
                    ReturnActiveNotifications();
                }
            ));

            // STATE_SHOW has a transition only from hidden. Items pushed in another state wait for
            // hidden's own queue check on entry.
            hidden.AddTransition(STATE_SHOW, processQueue);

            processQueue.AddTransition(STATE_PROCESS_SUCCESS, shown);
            processQueue.AddTransition(STATE_PROCESS_FAILED, hidden);

            shown.AddTransition(STATE_HIDE, hiding);

            hiding.AddTransition(STATE_HIDE_COMPLETE, hidden);

            _fsm.Start("hidden");
        }

        protected override void SingleAwake()
        {
            base.SingleAwake();

            // The queue and the frame pools must exist before PrepareFsm starts in hidden, whose
            // action reads _queue.
            _queue = new Queue<INotification>();

            LoadNotificationItemFrames();
            PrepareFsm();
        }

        private void Update()
        {
            _fsm.Update();
        }

        // Instantiate Notification Item Frames
        private void LoadNotificationItemFrames()
        {
            _notificationFramePool = new Dictionary<NotificationType, List<Frames.NotificationItemFrame>>();
            _activeNotificationFrames = new Dictionary<NotificationType, List<Frames.NotificationItemFrame>>();

            // Retrieve Type and Prefab
            Dictionary<NotificationType, Frames.NotificationItemFrame> notificationTypeToInfoMap = new Dictionary<NotificationType, Frames.NotificationItemFrame>();
            foreach (NotificationData v in _notificationData)
            {
                notificationTypeToInfoMap.Add(v.Type, v.FramePrefab);
            }

            foreach (NotificationType t in notificationTypeToInfoMap.Keys)
            {
                _notificationFramePool.Add(t, new List<Frames.NotificationItemFrame>());
                _activeNotificationFrames.Add(t, new List<Frames.NotificationItemFrame>());

                // Each type gets MAX_NOTIFICATIONS inactive instances under the pool parent, named
                // like ACHIEVEMENT_0.
                for (int i = 0; i < MAX_NOTIFICATIONS; i++)
                {
                    Frames.NotificationItemFrame newNotificationFrame = Instantiate(notificationTypeToInfoMap[t], Vector3.zero, Quaternion.identity, _notificationItemPoolParent);
                    newNotificationFrame.name = t.ToString() + "_" + i;
                    newNotificationFrame.gameObject.SetActive(false);

                    _notificationFramePool[t].Add(newNotificationFrame);
                }
            }
        }

        /// <summary>
        /// Queue and show notification immediately
        /// </summary>
        /// <param name="notification"></param>
        public void Push(INotification notification)
        {
            Queue(notification);
            PushQueue();
        }

        /// <summary>
        /// Queue Notification without showing it
        /// </summary>
        /// <param name="notification"></param>
        public void Queue(INotification notification)
        {
            _queue.Enqueue(notification);
        }

        /// <summary>
        /// Push Queued Notification to be shown
        /// </summary>
        public void PushQueue()
        {
            _fsm.SendEvent(STATE_SHOW);
        }

        // Animation will have the Callback event here to give responsiblity to Notification Item Frame to load in its own show
        public void OnAnimationShowEnd()
        {
            // Runs OnShow on every frame added this round, then clears the delegate so the next
            // round starts empty.
            _onShowAnimations();
            _onShowAnimations = null;
        }

        // Called to inform the statemachine the hide has ended
        public void OnAnimationHideEnd()
        {
            _fsm.SendEvent(STATE_HIDE_COMPLETE);
        }

        /// <summary>
        /// Process Notification Queue and prepare to be shown on screen 
        /// </summary>
        /// <returns></returns>
        IEnumerator ProcessQueueRoutine()
        {
            // Stops at three notifications or at an empty queue. A type with no free frame has its
            // notification dropped with an error instead of blocking the queue.
            while (_activeNotifications < MAX_NOTIFICATIONS && _queue.Count > 0)
            {
                NotificationType type = _queue.Peek().GetNotificationType();

                if(_notificationFramePool[type].Count == 0)
                {
                    Debug.LogErrorFormat("Attempting to retrieve frame for {0} but pool is empty.Skipping. Consider adding more in pool.", type.ToString());
                    _queue.Dequeue();
                    continue;
                }

                INotification notification = _queue.Dequeue();

                Frames.NotificationItemFrame frame = _notificationFramePool[type][0];
                // Values are assigned before the frame is reparented and activated, and Prepare
                // runs afterwards.
                frame.AssignNotificationValues(notification);

                frame.transform.SetParent(_notificationLayoutParent);
                frame.gameObject.SetActive(true);

                // Move item to active 
                _activeNotificationFrames[type].Add(frame);
                _notificationFramePool[type].Remove(frame);

                frame.Prepare();
                // OnShow is deferred until the show animation's end event.
                _onShowAnimations += frame.OnShow;

                _activeNotifications++;
                // One notification is handled per frame.
                yield return null;
            }

            yield return null;

            // If nothing was processed, for example because every item was dropped for an empty
            // pool, the machine returns to hidden.
            if(_activeNotifications > 0)
            {
                _fsm.SendEvent(STATE_PROCESS_SUCCESS);
            }
            else
            {
                _fsm.SendEvent(STATE_PROCESS_FAILED);
            }
        }

        // Last Active Notifications to inform animation it can hide now
        private void ReturnActiveNotifications()
        {
            foreach (NotificationType type in _activeNotificationFrames.Keys)
            {
                foreach (Frames.NotificationItemFrame frame in _activeNotificationFrames[type])
                {
                    _notificationFramePool[type].Add(frame);
                    frame.transform.SetParent(_notificationItemPoolParent);
                    frame.gameObject.SetActive(false);
                }

                // Cleared only after the loop, because changing a list during its own foreach
                // would throw.
                _activeNotificationFrames[type].Clear();
            }

            _activeNotifications = 0;
        }
    }

    /// <summary>
    /// Inspector entry pairing a notification type with the frame prefab built for it.
    /// </summary>
    [Serializable]
    public struct NotificationData
    {
        [SerializeField]
        NotificationType _type;
        [SerializeField]
        Frames.NotificationItemFrame _framePrefab;

        public NotificationType Type { get => _type; }
        public Frames.NotificationItemFrame FramePrefab { get => _framePrefab; }
    }
}
