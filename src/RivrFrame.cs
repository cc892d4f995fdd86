/*
 * Shows the Rivr selection screen, with one row per character and a collect button for the coin
 * income that builds up over time. Each frame it applies the daily follower decay, refreshes the
 * income text and runs the collect countdown. The countdown sets the canCollect flag that
 * DidPressCollect reads. DidFocus rebuilds every row from saved data. Rows report taps back
 * through the IRivrItemSelect callback, which opens either a profile or a purchase prompt.
 * RivrItem sets up a single row, and its setup calls must follow the order DidFocus uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Util;
using NorriZo;
using Characters;
using Assets.SimpleAndroidNotifications;

public class RivrFrame : ScalingFrame, IRivrItemSelect {
	public GameObject rivrItemPrefab;
	public Transform container;
	public Button collectButton;
	public Image collectButtonProgress;
	public Image activeTop;
	public Image activeBottom;
	public Text collectTimer;
	public Text revenueText;
	public Text collectButtonText;
	public Outline collectTextStroke;
	public Color timerStrokeColor;
	public Color claimStrokeColor;
	public Animator animator;

	public GameObject coinImage;
	[SerializeField]
	CoinRewardBurst coinRewardBurst;

	/// <summary>
	/// Set only by UpdateCollectButton once the countdown reaches zero. It is cleared after a
	/// collect until the next Update recomputes it from the new interval.
	/// </summary>
	private bool canCollect = false;

	/// <summary>
	/// The order matters: decay runs first, then the revenue text, then the button update, which
	/// sets canCollect for any tap handled afterwards.
	/// </summary>
	private void Update()
	{
		base.Update();
		UpdateDecayOfFollowers();
		ComputeForCoinsToCollect();
		UpdateCollectButton();
	}

	public override void DidPressAndroidBack()
	{
		// Android back is ignored unless this frame has focus. Otherwise it takes the same
		// animated exit as the on-screen back button.
		if(isFocused)
        {
			base.DidPressAndroidBack();
			DidPressBack();
		}
	}

	public override void DidPressBack()
	{
		// The Exit animation plays first, and the base back handling runs 0.25 seconds later
		// through Invoke. Invoke finds BaseBack by its string name, so renaming that method breaks
		// the exit without a compile error.
		animator.SetTrigger("Exit");
		Invoke("BaseBack", 0.25f);
	}

	/// <summary>
	/// Exists so that Invoke can reach the base class DidPressBack after the exit animation.
	/// </summary>
	private void BaseBack()
    {
		base.DidPressBack();
    }

	public void DidPressCollect()
	{
		// While the countdown is still running, a tap only triggers the ShowTimer animation.
		if(canCollect)
        {
			// The amount is read once, before the interval and collected totals are updated. That
			// same value feeds the burst, the coin add and analytics.
			double collectCoinAmount = RivrDataManager.Instance.GetCoinsToCollect();
			CoinBurstSpawner.Instance.SpawnCoinBurst(collectButton.transform.position, collectCoinAmount);
			// The previous balance, truncated to int, is stored before AddCoins so the game
			// manager holds the value from before the gain.
			GameManager.Instance.coinsBeforeGain = (int)PlayerDataManager.Instance.GetCoins();
			PlayerDataManager.Instance.AddCoins(collectCoinAmount, 0.85f);
			RMAnalyticsHelper.OnRivrIncomeCollected((int) collectCoinAmount, RivrIncomeCollectLocation.RivrSelection);
			// Restarting the interval here makes TimeRemainingToCollect count from this collect,
			// both for the notification below and for the next button update.
			RivrDataManager.Instance.UpdateCollectInterval();
			RivrDataManager.Instance.UpdateCoinsCollected();

			GameObject coinFrame = GameObject.FindGameObjectWithTag("CoinFrame");
			canCollect = false;
			// When no object tagged CoinFrame is in the scene, the collected amount goes straight
			// to RetrieveCoinsToCollectForKey and the revenue text is overwritten.
			if(coinFrame == null)
            {
				RivrDataManager.Instance.RetrieveCoinsToCollectForKey(collectCoinAmount);
				revenueText.text = "100";
			}

			// Schedules a local notification for the moment the new interval ends.
			NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(RivrDataManager.Instance.TimeRemainingToCollect()), "Rivr Earnings Ready!", "You have coins ready for collecting on Rivr!", Color.black, NotificationIcon.Daldedor);
		}
		else
        {
			animator.SetTrigger("ShowTimer");
		}
	}

	/// <summary>
	/// Runs every frame. The n0 format adds group separators and drops decimals, so 12345.6 shows
	/// as 12,346 in an en-US culture.
	/// </summary>
	public void ComputeForCoinsToCollect()
	{
		revenueText.text = RivrDataManager.Instance.GetCoinsToCollect().ToString("n0");
	}

	public void UpdateCollectButton()
    {
		// Negative remaining time is clamped to zero, which is the ready state.
		int timerLeft = (int)RivrDataManager.Instance.TimeRemainingToCollect();
		if (timerLeft < 0)
			timerLeft = 0;

		// For example, 3725 seconds gives hours 01, minutes 125 / 60 = 02 and seconds 05, shown as
		// 01:02:05. 125 seconds gives hours 00, so only 02:05 is shown.
		string hours = Mathf.Floor(timerLeft / 3600).ToString("00");
		string minutes = ((timerLeft % 3600) / 60).ToString("00");
		string seconds = ((timerLeft % 3600) % 60).ToString("00");

		if(int.Parse(hours) > 0)
        {
			collectButtonText.text = hours + ":" + minutes + ":" + seconds;
		}
		else
        {
			collectButtonText.text = minutes + ":" + seconds;
		}
		

		// At zero the timer text is replaced by the localized claim label, the button becomes
		// interactable and the highlights appear. Otherwise only canCollect, the stroke colour and
		// the highlights change.
		if (timerLeft == 0)
        {
			collectButton.interactable = true;
			canCollect = true;
			collectButtonText.text = Localizer.GetText("rivr.menu.claim");
			collectTextStroke.effectColor = claimStrokeColor;
			activeTop.gameObject.SetActive(true);
			activeBottom.gameObject.SetActive(true);
		}
		else
        {
			canCollect = false;
			collectTextStroke.effectColor = timerStrokeColor;
			activeTop.gameObject.SetActive(false);
			activeBottom.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Runs every frame for every character, but only acts once 24 hours have passed since that
    /// character's last play date.
    /// </summary>
    public void UpdateDecayOfFollowers()
    {
		foreach (CharacterData data in GameDataManager.Instance.CharacterList.GetAll())
		{
			RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[data.key];
			DateTime beginDate = PlayerDataManager.Instance.GetLastPlayDateForKey(data.key);
			DateTime endDate = DateTime.Now;
			TimeSpan ts = endDate - beginDate;

			int timeIntervalToDecay = 24;
			if (ts.TotalHours >= timeIntervalToDecay)
			{
				// The cap is the base maximum plus the character's bonus follower limit.
				int maxFollowers = (int)RivrDataManager.Instance.rivrUpgradeList.baseMaxFollowers + (int)RivrDataManager.Instance.GetBonusFollowerLimit(data.key);
				int currentFollowers = rivrData.F;

				// Each whole day away counts: 50 elapsed hours give 50 / 24 = 2.
				int elapsedDecayPeriods = (int)(ts.TotalHours / timeIntervalToDecay);
				// Each term is an integer division by 1000 done before the cast. With a cap of
				// 5000 and 2500 followers, one period removes 5 + 2 = 7, and two periods remove
				// 14.
				double followersToDecay = (double)(maxFollowers / 1000 + currentFollowers / 1000) * elapsedDecayPeriods;

				// The bonus is a fraction taken off the decay. A bonus of 0.2 turns 14 into 14 *
				// 0.8 = 11.2, and the cast below subtracts 11.
				double multiplier = (1d - RivrDataManager.Instance.GetBonusPercentReduceDecay(data.key));

				followersToDecay *= multiplier;

				RivrDataManager.Instance.AddFollowersForKey(data.key, -(int)followersToDecay);
				// Resetting the last play date to now restarts the 24-hour window, so hours beyond
				// the last whole period are not counted later. The change is saved at once.
				PlayerDataManager.Instance.SetLastPlayDateForKey(data.key, DateTime.Now);
				PlayerDataManager.Instance.Save();
			}
		}
	}

	public override void DidFocus()
	{
		base.DidFocus();
		// Old rows are destroyed before one row per character is instantiated, so focusing again
		// does not stack duplicates.
		container.ClearAllChildrenImmediate();
		foreach (CharacterData data in GameDataManager.Instance.CharacterList.GetAll())
		{
			GameObject go = Instantiate(rivrItemPrefab, container);
			RivrItem item = go.GetComponent<RivrItem>();
			RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[data.key];

            item.itemDelegate = this;
            item.key = data.key;
            item.nameText.text = Localizer.GetText(Localizer.GetCharacterNicknameKey(data.key + ".default"));
            item.followerCountText.text = "" + rivrData.F.ToString("n0");

			bool isLocked = !PlayerDataManager.Instance.IsCharacterPurchased(data.key);
			// Badges count affordable upgrades only for purchased characters.
			if (!isLocked)
			{
				item.SetNotifBadgeValueTo(RivrDataManager.Instance.GetAffordableUpgrades(data.key));
			}
			// SetLocked must run before SetFollowerStatus, which hides the trend icons when the
			// locked indicator is active. It must also run before OnItemLoad, which picks colours
			// from the locked flag.
			item.SetLocked(isLocked);
			item.SetFollowerStatus(PlayerDataManager.Instance.GetFollowerStatusForKey(data.key));
            item.itemImage.sprite = data.portrait;
			item.OnItemLoad();
        }
		DidLoadFrameDelayed();
	}

	void Start()
    {

    }

    /// <summary>
    /// A purchased character opens its profile. Any other character gets a purchase modal that is
    /// passed characterselect and the key.
    /// </summary>
    public void DidSelectItem(string key)
    {
		if (PlayerDataManager.Instance.IsCharacterPurchased(key))
			RMFrameManager.Instance.ShowRivrProfile(key);
		else
		{
			RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.buy.character"), Localizer.GetText("prompts.buy.button"), "characterselect", key);
		}
	}

	/// <summary>
	/// Context-menu helper that draws a red ray from each row for 15 seconds to check row
	/// positions.
	/// </summary>
	[ContextMenu("DRAW ARROWS")]
	public void DrawDebugItem()
    {
		RivrItem[] rivrItems = GetComponentsInChildren<RivrItem>();

        for (int i = 0; i < rivrItems.Length; i++)
        {
			Debug.DrawRay(rivrItems[i].transform.position, Vector3.forward, Color.red, 15.0f);
		}
    }
}

/// <summary>
/// One character row. DidFocus sets its badge, lock and follower status, then calls OnItemLoad
/// last.
/// </summary>
public class RivrItem : MonoBehaviour
{
	public IRivrItemSelect itemDelegate;

	public Text nameText;
	public Text badgeText;
	public Text followerCountText;
	public Text upDownText;
	public Image itemImage;
	public GameObject badge;
	public GameObject upIcon;
	public GameObject downIcon;
	public GameObject equalIcon;
	public Button itemButton;
	public GameObject lockedIndicator;
    public GameObject padlockClosedImage;
    public GameObject padlockOpenImage;
    public Text followersLabel;

	[SerializeField]
	CalvoniaItem topRight, botLeft;

	public string key;
	private bool bIsLocked = false;

	[SerializeField]
	private Image topImage;
	[SerializeField]
	private Image bottomImage;

	/// <summary>
	/// Registration keys are built from the character key: key abc gives rivr_abc,
	/// rivr_abc_top_right and rivr_abc_bot_left. Each of the three parts is skipped when it is
	/// missing.
	/// </summary>
	public void OnItemLoad()
	{
		var calvoniaButton = GetComponent<global::Lanretor.UI.CalvoniaButton>();
		var animator = GetComponent<ButtonAnimator>();
		
		if (topRight != null)
		{
			topRight.itemKey = "rivr_" + key + "_top_right";
			topRight.RegisterButton();
		}
		
		if (botLeft != null)
		{
			botLeft.itemKey = "rivr_" + key + "_bot_left";
			botLeft.RegisterButton();
		}
		
		if (calvoniaButton != null)
		{
			calvoniaButton.buttonKey = "rivr_" + key;
			calvoniaButton.RegisterButton();
		}
		
		if (animator != null)
		{
			// The press and release callbacks swap the padlock images, which only has an effect on
			// locked rows.
			animator.onDownDelegate = ShowOpenPadlock;
			animator.onUpDelegate = ShowClosedPadlock;
		}
		
		// Three colour schemes: grey with the follower count hidden when locked, orange when the
		// character is boosted, and white with blue text otherwise.
		if (bIsLocked)
        {
            topImage.color = new Color(0.7f, 0.7f, 0.7f);
            bottomImage.color = new Color(0.7f, 0.7f, 0.7f);

            nameText.color = new Color(0.2f, 0.2f, 0.2f);
            followerCountText.gameObject.SetActive(false);
            followersLabel.color = new Color(0.2f, 0.2f, 0.2f);
        }
		else
        {
			if(PlayerDataManager.Instance.IsCharacterBoosted(key))
            {
				topImage.color = new Color(0.93f, 0.68f, 0.31f);
				bottomImage.color = new Color(1f, 0.49f, 0.2f);

				nameText.color = new Color(0.49f, 0.13f, 0f);
				followerCountText.gameObject.SetActive(true);
				followerCountText.color = new Color(0.49f, 0.13f, 0f);
				followersLabel.color = new Color(0.40f, 0.27f, 0.06f);
			}
			else
            {
				topImage.color = Color.white;
				bottomImage.color = Color.white;

				nameText.color = new Color(0.11f, 0.25f, 0.34f);
				followerCountText.gameObject.SetActive(true);
				followerCountText.color = new Color(0.11f, 0.25f, 0.34f);
				followersLabel.color = new Color(0.25f, 0.45f, 0.58f);
            }
        }
	}

	void ShowOpenPadlock()
    {
        if (bIsLocked)
        {
            padlockClosedImage.SetActive(false);
            padlockOpenImage.SetActive(true);
        }
    }

    void ShowClosedPadlock()
    {
        if (bIsLocked)
        {
            padlockClosedImage.SetActive(true);
            padlockOpenImage.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the flag that OnItemLoad and the padlock callbacks read, and switches the label
    /// between the unlock prompt and the followers caption.
    /// </summary>
    public void SetLocked(bool locked)
    {
        bIsLocked = locked;

        if (locked)
        {
            lockedIndicator.SetActive(true);
            padlockClosedImage.SetActive(true);
            followersLabel.text = Localizer.GetText("rivr.menu.taptounlock");
        }
        else
        {
            lockedIndicator.SetActive(false);
            padlockClosedImage.SetActive(false);
            padlockOpenImage.SetActive(false);
            followersLabel.text = Localizer.GetText("rivr.menu.item.followers");
        }

	}

	public void DidPressRivrItem()
    {
		itemDelegate.DidSelectItem(key);
	}

	public void SetNotifBadgeValueTo(int value)
    {
		// A count of zero or less hides the badge.
		if(value > 0)
        {
			badge.SetActive(true);
			badgeText.text = "" + value;
		}
		else
        {
			badge.SetActive(false);
		}
    }

    public void SetFollowerStatus(FollowersStatus followerStatus)
    {
        // Any status other than Equal or Up shows the down icon.
        if (followerStatus == FollowersStatus.Equal)
        {
            upIcon.SetActive(false);
            downIcon.SetActive(false);
            equalIcon.SetActive(true);

		}
        else if (followerStatus == FollowersStatus.Up)
        {
            upIcon.SetActive(true);
            downIcon.SetActive(false);
            equalIcon.SetActive(false);
        }
        else
        {
            upIcon.SetActive(false);
            downIcon.SetActive(true);
            equalIcon.SetActive(false);
        }

		// A locked row hides all three icons whatever the status, based on the indicator that
		// SetLocked turned on.
		if(lockedIndicator.activeSelf)
        {
			upIcon.SetActive(false);
			downIcon.SetActive(false);
			equalIcon.SetActive(false);
		}
    }
}
