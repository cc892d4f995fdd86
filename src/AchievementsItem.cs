/*
 * Draws one achievement row from an Achievement (name, formatted description, clamped progress
 * bar, reward amount, four medal images and claim button) and handles claiming it. The owning
 * frame calls Initialize and later SetUIValues. A claim pays the coins, marks the achievement
 * claimed and tells the delegate, which rebuilds the whole list.
 */
using UnityEngine;
using UnityEngine.UI;
using Stats;

public class AchievementsItem : MonoBehaviour {
    [SerializeField]
    private Text achievementName;
    [SerializeField]
    private Text achievementDescription;
    [SerializeField]
    private RivrUpgradeProgressBar progressBar;
    [SerializeField]
    private Text reward;
    [SerializeField]
    private Text reward2;
    [SerializeField]
    private Image bronzeMedal;
    [SerializeField]
    private Image silverMedal;
    [SerializeField]
    private Image goldMedal;
    [SerializeField]
    private Image platinumMedal;
    [SerializeField]
    private Sprite emptyMedalSprite;
    [SerializeField]
    private Sprite bronzeSprite;
    [SerializeField]
    private Sprite silverSprite;
    [SerializeField]
    private Sprite goldSprite;
    [SerializeField]
    private Sprite platinumSprite;
    [SerializeField]
    private GameObject coinObject;
    [SerializeField]
    private GameObject rewardObject;
    [SerializeField]
    private GameObject claimButton;
    private Achievement assignedAchievement;

    /// <summary>
    /// Set by the frame before Initialize and notified after each claim.
    /// </summary>
    public IAchievementSource itemDelegate;

    [SerializeField] private CoinRewardBurst coinRewardBurst;

    public void Initialize(Achievement achievement) {
        assignedAchievement = achievement;
        SetUIValues();

    }

    public void OnClaimPressed() {
        // Stores the coin count before the gain in GameManager, spawns the coin burst at the claim
        // button, then adds the reward over the burst's duration.
        Lanretor.Util.SingletonBehaviour<GameManager>.Instance.coinsBeforeGain = (int)Lanretor.Util.SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
        Lanretor.Util.SingletonBehaviour<CoinBurstSpawner>.Instance.SpawnCoinBurst(claimButton.transform.position, assignedAchievement.Reward);
        Lanretor.Util.SingletonBehaviour<PlayerDataManager>.Instance.AddCoins(assignedAchievement.Reward, Lanretor.Util.SingletonBehaviour<CoinBurstSpawner>.Instance.coinBurstDuration);
        // The button is hidden at once so the row cannot be pressed again while the claim is
        // processed.
        claimButton.SetActive(false);
        ClaimActions();
    }

    private void ClaimActions() {
        // Marks the achievement claimed without paying, since OnClaimPressed has already added the
        // coins. The row is redrawn before the delegate rebuilds the list.
        assignedAchievement.ClaimRewardWithoutMoney();
        SetUIValues();
        itemDelegate.DidClaimAchievement();
    }

    public void SetUIValues() {
        if (assignedAchievement == null) {
            return;            
        }

        int progress = assignedAchievement.GetProgress();
        int target = assignedAchievement.GetTarget();
        bool isDone = assignedAchievement.IsDone();

        achievementName.text = Localizer.GetText(assignedAchievement.Name);
        achievementDescription.text = Localizer.GetFormattedText(assignedAchievement.Description, assignedAchievement.DescriptionValue);
        

        // Progress is clamped to 0..target, so 12 of 10 draws a full 10/10 bar and a negative
        // value draws an empty one.
        progressBar.SetProgress(Mathf.Clamp(progress, 0, target), target);


        reward.text = assignedAchievement.Reward.ToString();
        reward2.text = assignedAchievement.Reward.ToString();
        SetUIMedal(bronzeMedal, assignedAchievement.Bronze, bronzeSprite);
        SetUIMedal(silverMedal, assignedAchievement.Silver, silverSprite);
        SetUIMedal(goldMedal, assignedAchievement.Gold, goldSprite);
        SetUIMedal(platinumMedal, assignedAchievement.Platinum, platinumSprite);
        
        // The coin icon hides only once the achievement is done and claimed. The claim button
        // shows only when it is done and unclaimed, and the reward display shows only while it is
        // not done.
        coinObject.SetActive(!(assignedAchievement.RewardClaimed && isDone));
        claimButton.SetActive(!assignedAchievement.RewardClaimed && isDone);
        rewardObject.SetActive(!isDone);
    }

    /// <summary>
    /// HIDE hides the medal. SHOWN_ACTIVE and SHOWN_INACTIVE show the tier sprite or the empty
    /// sprite, and SHOWN_MAIN shows the tier sprite only after the reward is claimed. Any other
    /// value leaves the medal unchanged.
    /// </summary>
    private void SetUIMedal(Image medal, AchievementListItem.MedalStatus status, Sprite activeSprite) {
        switch(status) {
            case AchievementListItem.MedalStatus.HIDE :
                medal.gameObject.SetActive(false);
                break;

            case AchievementListItem.MedalStatus.SHOWN_ACTIVE:
                medal.gameObject.SetActive(true);
                medal.sprite = activeSprite;
                break;

            case AchievementListItem.MedalStatus.SHOWN_INACTIVE:
                medal.gameObject.SetActive(true);
                medal.sprite = emptyMedalSprite;
                break;

            case AchievementListItem.MedalStatus.SHOWN_MAIN:
                medal.gameObject.SetActive(true);
                if(assignedAchievement.RewardClaimed) {
                    medal.sprite = activeSprite;
                } else {
                    medal.sprite = emptyMedalSprite;
                }
                break;
        }
        
    }
}
