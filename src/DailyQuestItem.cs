/*
 * Drives one daily-quest row: it shows a quest's name, target, progress and reward, swaps between
 * locked and active views, and handles claim and unlock presses. A claim plays effects, spawns a
 * coin burst for the reward and marks the quest claimed. Half a second later the row redraws and
 * tells its owner, which rebuilds all rows.
 */
using UnityEngine;
using UnityEngine.UI;
using NorriZo;
using Stats;
using Lanretor.Util;

public class DailyQuestItem : MonoBehaviour
{

    [SerializeField]
    private Text questName;
    [SerializeField]
    private Text questDescription;
    [SerializeField]
    private Text reward;
    [SerializeField]
    private Text reward2;
    [SerializeField]
    private RivrUpgradeProgressBar progressBar;
    [SerializeField]
    private GameObject claimButton;
    [SerializeField]
    private GameObject doneMarker;
    [SerializeField]
    private GameObject lockedObject;
    [SerializeField]
    private GameObject activeObject;
    [SerializeField]
    private Text unlockCost;

    private DailyQuest assignedQuest;

    private int slotNumber;

    /// <summary>
    /// Must be set before a claim finishes, since ClaimActions calls it.
    /// </summary>
    public IDailyQuestSource itemDelegate;

    [SerializeField]
    private CoinRewardBurst coinRewardBurst;

    [SerializeField]
    private ParticleSystem newDailyQuestParticles;

    /// <summary>
    /// This always shows the active view; a caller that needs the locked view calls Lock
    /// afterwards, as the quest frame does.
    /// </summary>
    public void Initialize(DailyQuest quest, int slot)
    {
        assignedQuest = quest;
        slotNumber = slot;

        lockedObject.SetActive(false);
        activeObject.SetActive(true);

        SetUIValues();
    }

    public void Lock(int price)
    {
        unlockCost.text = price.ToString();

        lockedObject.SetActive(true);
        activeObject.SetActive(false);
    }

    public void OnClaimPressed()
    {
        newDailyQuestParticles.Play();
        SingletonBehaviour<CoinBurstSpawner>.Instance.SpawnCoinBurst(transform.position,assignedQuest.Reward);
        // The claim button is hidden at once, so it cannot be pressed again during the half-second
        // delay before ClaimActions.
        claimButton.SetActive(false);
        assignedQuest.ClaimReward();
        Invoke("ClaimActions", 0.5f);
    }

    void ClaimActions()
    {
        SetUIValues();
        itemDelegate.DidClaimQuest();
    }

    /// <summary>
    /// Only slots 2 and 3 respond. When StatManager's check passes, the row unlocks and reloads
    /// that slot's quest; otherwise a not-enough-coins modal pointing to the inapp frame is shown.
    /// </summary>
    public void OnSlotUnlock()
    {
        if (slotNumber == 2)
        {
            if (SingletonBehaviour<StatManager>.Instance.CheckUnlockSlot2())
            {
                Unlock();
                Initialize(SingletonBehaviour<StatManager>.Instance.DailyQuest2, 2);
            }
            else
            {
                RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.notenoughcoins"), Localizer.GetText("prompts.navigate.shop"), "inapp", string.Empty);
            }
        }

        if(slotNumber == 3)
        {
            if (SingletonBehaviour<StatManager>.Instance.CheckUnlockSlot3())
            {
                Unlock();
                Initialize(SingletonBehaviour<StatManager>.Instance.DailyQuest3, 3);
            }
            else
            {
                RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.notenoughcoins"), Localizer.GetText("prompts.navigate.shop"), "inapp", string.Empty);
            }
        }
    }

    void Unlock()
    {
        newDailyQuestParticles.Play();
        lockedObject.SetActive(false);
        activeObject.SetActive(true);
    }

    public void SetUIValues()
    {
        // A row with no quest assigned keeps whatever its prefab shows.
        if (assignedQuest == null)
            return;

        questName.text = Localizer.GetText(assignedQuest.Category);
        questDescription.text = Localizer.GetFormattedText(assignedQuest.Description, assignedQuest.Target.ToString());
        // Progress is clamped only for the bar: 12 against a target of 10 fills it as 10 of 10,
        // while the claim check below still uses the raw 12.
        progressBar.SetProgress(Mathf.Clamp(assignedQuest.Progress,0,assignedQuest.Target), assignedQuest.Target);

        reward.text = assignedQuest.Reward.ToString();
        reward2.text = assignedQuest.Reward.ToString();

        
        // The claim button shows once progress reaches the target. Once the reward is claimed it
        // is hidden again and the done marker shows instead.
        claimButton.SetActive((assignedQuest.Progress >= assignedQuest.Target));
        doneMarker.SetActive(assignedQuest.RewardClaimed);

        if (assignedQuest.RewardClaimed)
        {
            claimButton.SetActive(false);
        }
    }

}
