/*
 * Builds the daily-quest panel with one row for each of StatManager's three quests, locking slots
 * two and three until they are purchased. Rows are rebuilt from scratch on start, on focus and
 * after a claim. The start and claim paths run a coroutine that can stagger the rows, and it asks
 * RMFrameManager to offer a watch-ad quest when all three slots count as done. Rows report claims
 * back through IDailyQuestSource, which this frame implements.
 */
using Lanretor.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Util;
using NorriZo;
using Stats;

/// <summary>
/// Implemented by the owner of the quest rows; a row calls DidClaimQuest half a second after its
/// reward is claimed.
/// </summary>
public interface IDailyQuestSource
{
    void DidClaimQuest();
}

public class DailyQuestFrame : ScalingFrame, IDailyQuestSource
{

    public GameObject dailyQuestItemPrefab;
    public Transform container;

    private List<DailyQuestItem> questItems;
    private Animator _animator;

    /// <summary>
    /// Adds five progress to each quest that exists and redraws the current rows without rebuilding
    /// them.
    /// </summary>
    public void DidPressAddProgress ()
    {
        if (SingletonBehaviour<StatManager>.Instance.DailyQuest1 != null) SingletonBehaviour<StatManager>.Instance.DailyQuest1.OnTrackerIncrement(5);
        if (SingletonBehaviour<StatManager>.Instance.DailyQuest2 != null) SingletonBehaviour<StatManager>.Instance.DailyQuest2.OnTrackerIncrement(5);
        if (SingletonBehaviour<StatManager>.Instance.DailyQuest3 != null) SingletonBehaviour<StatManager>.Instance.DailyQuest3.OnTrackerIncrement(5);

        foreach (DailyQuestItem item in questItems)
        {
            item.SetUIValues();
        }
    }

    protected override void DidShow()
    {
        base.DidShow();
        SingletonBehaviour<DailyQuestNotificationHandler>.Instance.StopDailyQuestTracking();
    }

    public void Start ()
    {
        RefreshQuestList(true);

        _animator = GetComponent<Animator>();
    }

    public override void DidPressAndroidBack()
    {
        if (isFocused == true)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    public override void DidFocus()
    {
        base.DidFocus();
        RefreshQuestListWithoutAds();
    }

    /// <summary>
    /// Returns true when the slot counts toward the completed total: a locked slot always counts,
    /// and otherwise only a quest whose reward is already claimed. The row is added and initialized
    /// before any lock, so Lock only swaps its visible objects and sets the shown price of 500 or
    /// 1000.
    /// </summary>
    bool CreateQuestItemFrame(int questNumber, DailyQuest quest, bool willAnimate = true)
    {
        GameObject entryObj = Instantiate(dailyQuestItemPrefab, container);

        DailyQuestItem itemFrame = entryObj.GetComponent<DailyQuestItem>();

        Animator animator = entryObj.GetComponent<Animator>();

        // A prefab without DailyQuestItem is logged and skipped, and the created object stays
        // under the container.
        if (itemFrame == null)
        {
            Debug.LogError("Failed to load DailyQuestItem component", entryObj);
            return false;
        }

        questItems.Add(itemFrame);

        itemFrame.itemDelegate = this;

        itemFrame.Initialize(quest, questNumber);

        if (willAnimate)
        {
            animator.SetTrigger("Pop");
        }
    

        if (questNumber == 2)
        {
            if (!SingletonBehaviour<PlayerDataManager>.Instance.IsSlot2Purchased())
            {
                itemFrame.Lock(500);
                return true;
            }
        }
        else if(questNumber == 3)
        {
            if(!SingletonBehaviour<PlayerDataManager>.Instance.IsSlot3Purchased())
            {
                itemFrame.Lock(1000);
                return true;
            }
        }

        return quest.RewardClaimed;

    }

    public override void DidPressBack()
    {
        // The Exit animation gets 0.25 seconds before BaseBack, which Invoke calls by name, runs
        // the base back handling.
        _animator.SetTrigger("Exit");
        Invoke("BaseBack",0.25f);
    }

    void BaseBack()
    {
        base.DidPressBack();
    }

    public void RefreshQuestList(bool willAnimate = true)
    {
        StartCoroutine(refreshListCoroutine(willAnimate));
    }


    IEnumerator refreshListCoroutine(bool willAnimate = true)
    {
        // Destroy is deferred to the end of the frame, so when willAnimate is false the old and
        // new rows briefly share the container.
        foreach (Transform t in container.transform)
        {
            Destroy(t.gameObject);
        }

        int completedQuests = 0;
        questItems = new List<DailyQuestItem>();
        float delaySeconds = 0.1f;

        // With animation, each row waits 0.1 seconds first, so the three rows pop in over about
        // 0.3 seconds.
        if (willAnimate) yield return new WaitForSeconds(delaySeconds);
        if (CreateQuestItemFrame(1, SingletonBehaviour<StatManager>.Instance.DailyQuest1, willAnimate)) completedQuests++;

        if (willAnimate) yield return new WaitForSeconds(delaySeconds);
        if (CreateQuestItemFrame(2, SingletonBehaviour<StatManager>.Instance.DailyQuest2, willAnimate)) completedQuests++;

        if (willAnimate) yield return new WaitForSeconds(delaySeconds);
        if (CreateQuestItemFrame(3, SingletonBehaviour<StatManager>.Instance.DailyQuest3, willAnimate)) completedQuests++;

        // Example: slot 1 claimed, slot 2 locked and slot 3 claimed gives 3 and offers the ad
        // quest. If slot 3 is instead unlocked and unclaimed, the count is 2 and nothing is
        // offered.
        if (completedQuests == 3)
        {
            RMFrameManager.Instance.ShowWatchAdQuest();
        }

        yield return null;
    }

    /// <summary>
    /// A synchronous rebuild used on focus: there are no delays, the rows still pop, and the ad
    /// offer is never made from here.
    /// </summary>
    public void RefreshQuestListWithoutAds()
    {
        foreach (Transform t in container.transform)
        {
            Destroy(t.gameObject);
        }

        int completedQuests = 0;
        questItems = new List<DailyQuestItem>();

        if (CreateQuestItemFrame(1, SingletonBehaviour<StatManager>.Instance.DailyQuest1)) completedQuests++;
        if (CreateQuestItemFrame(2, SingletonBehaviour<StatManager>.Instance.DailyQuest2)) completedQuests++;
        if (CreateQuestItemFrame(3, SingletonBehaviour<StatManager>.Instance.DailyQuest3)) completedQuests++;
    }

    public void DidClaimQuest()
    {
        // A claim rebuilds the rows without the pop animation, and that rebuild can offer the ad
        // quest once every slot counts as done.
        RefreshQuestList(false);
    }
}
