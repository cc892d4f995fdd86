/*
 * Records the progress of the daily quests when tracking starts. When tracking is pushed, it
 * queues one notification for each quest that moved forward. A small state machine drives this:
 * entering Tracking snapshots each non-null, incomplete quest together with its progress at that
 * moment. The Tracking state's final delegate compares current progress against that snapshot,
 * notifies, and empties both lists. Clear drops the snapshot from either state.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Fsm;
using Notifications;
using Lanretor.Recycler;
using Lanretor.Util;
using Stats;
using UIModel.CustomControls;
using Vectrosity;

namespace NorriZo
{
	public class DailyQuestNotificationHandler : SingletonBehaviour<DailyQuestNotificationHandler>
	{
		/// <summary>
		/// Parallel to _initialProgress: entry i of that list holds the progress quest i had when
		/// it was tracked, so both lists must always be added to and cleared together.
		/// </summary>
		private List<DailyQuest> _trackedQuests;
		private List<int> _initialProgress;

		private Fsm _fsm;

		private const string STATE_ON  = "On";
		private const string STATE_OFF = "Off";
		private const string STATE_CLEAR = "Clear";

		/// <summary>
		/// "On" is handled only in Idle and "Off" only in Tracking; "Clear" returns to Idle from
		/// either state.
		/// </summary>
		private void PrepareFsm()
		{
			_fsm = new Fsm("DailyQuestNotificationHandler");
			
			FsmState _idleState = _fsm.AddState("Idle");
			FsmState _trackingState = _fsm.AddState("Tracking");

			// Idle's action empties both lists, so a return to Idle never carries an old snapshot
			// forward.
			_idleState.AddAction(new FsmDelegateAction(_idleState, delegate(FsmState owner)
			{
				this._trackedQuests.Clear();
				this._initialProgress.Clear();
			}));

			_trackingState.AddAction(new FsmDelegateAction(
				_trackingState, 
				delegate(FsmState owner)
				{
					// Up to three quests are recorded here; TrackQuest skips null and already
					// complete ones, so the lists may hold zero to three entries.
					TrackQuest(StatManager.Instance.DailyQuest1);
					TrackQuest(StatManager.Instance.DailyQuest2);
					TrackQuest(StatManager.Instance.DailyQuest3);
				},
				delegate(FsmState owner)
				{
				},
				delegate(FsmState owner)
				{
					bool _hasData = false;
					for (int i = 0; i < this._trackedQuests.Count; i++)
					{
						// Only a strict increase notifies: a quest snapshotted at 2 and now at 5
						// queues one notification spanning 2 to 5, while one still at 2 queues
						// nothing.
						if (this._trackedQuests[i].Progress > this._initialProgress[i])
						{
							NotificationManager.Instance.Queue(GenerationNotificationData(this._trackedQuests[i], this._initialProgress[i]));
							_hasData = true;
						}
					}
			
					// The queue is pushed once for the whole batch, and only when at least one
					// quest advanced.
					if (_hasData)
					{
						NotificationManager.Instance.PushQueue();
					}		
		
					// Emptying here keeps a later pass from reporting the same advance a second
					// time.
					this._trackedQuests.Clear();
					this._initialProgress.Clear();
				}
			));
			
			
			// "On" is the only way into Tracking, so StartDailyQuestTracking has effect only from
			// Idle.
			_idleState.AddTransition(DailyQuestNotificationHandler.STATE_ON, _trackingState);
			// "Clear" returns to Idle from either state.
			_idleState.AddTransition(DailyQuestNotificationHandler.STATE_CLEAR, _idleState);
			_trackingState.AddTransition(DailyQuestNotificationHandler.STATE_CLEAR, _idleState);
			_trackingState.AddTransition(DailyQuestNotificationHandler.STATE_OFF, _idleState);

			_fsm.Start("Idle");
		}

		#region UnityMessages

		/// <summary>
		/// The lists are created before PrepareFsm because the state actions clear and fill them.
		/// </summary>
		protected override void SingleAwake()
		{
			base.SingleAwake();

			this._trackedQuests = new List<DailyQuest>();
			this._initialProgress = new List<int>();

			PrepareFsm();
		}

		#endregion
		
		#region PublicAPI

		public void StartDailyQuestTracking()
		{
			_fsm.SendEvent(DailyQuestNotificationHandler.STATE_ON);
		}

		public void StopDailyQuestTracking()
		{
			// Emptying the lists before sending Clear leaves the comparison delegate nothing to
			// report, so stopping discards progress silently.
			this._trackedQuests.Clear();
			this._initialProgress.Clear();
			_fsm.SendEvent(DailyQuestNotificationHandler.STATE_CLEAR);
		}

		public void PushDailyQuestProgress()
		{			
			// "Off" has a transition only from Tracking; in Idle this call changes nothing.
			_fsm.SendEvent(DailyQuestNotificationHandler.STATE_OFF);
		}

		#endregion

		
		#region Helpers

		private void TrackQuest(DailyQuest quest)
		{
			if (quest == null)
			{
				return;
			}

			if (quest.Complete)
			{
				return;
			}
			
			this._trackedQuests.Add(quest);
			this._initialProgress.Add(quest.Progress);
		}

		private DailyQuestNotification GenerationNotificationData(DailyQuest quest, int startingProgress)
		{
			// The quest description serves as a format template with the target as its argument.
			string description = Localizer.GetFormattedText(quest.Description, quest.Target.ToString());
			
			return new DailyQuestNotification(description, startingProgress, quest.Progress, quest.Target);
		}

		#endregion
	}
}
