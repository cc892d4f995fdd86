/*
 * Displays one upgrade row and handles its purchase. The row shows title, description, price and
 * level progress, and animates the progress bar through a small state machine. SetData must
 * precede SetLevel, and the machine is built in Start, so AnimateToLevel and the animation-event
 * methods depend on Start having run. A buy checks coins, eligibility and the button's enabled
 * flag, spends the coins, notifies the delegate and sends PLAY. The machine then moves idle,
 * pre_fill, fill, then a post-fill state, and returns to idle, where the buy button is enabled
 * again.
 */
using Common.Fsm;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.UI;
using Lanretor.Util;
using NorriZo;

public class RivrUpgradeItem : MonoBehaviour 
{
	#region Inspector Fields
	/// <summary>
	/// Assigned by the owning frame; DidPressBuy calls it, so it must be set before the buy button
	/// can be used.
	/// </summary>
	public IRivrUpgradeSelect itemDelegate;
	
	public Text title;
	public Text description;
	public Image icon;
	public CalvoniaButton buyButton;
	public Button buyButtonMaxed;
	public Text price;
	public RivrUpgradeProgressBar progressBar;
	#endregion
	
	#region Private Fields
	private RivrUpgradeData rivrUpgradeData;
	private RivrUpgradeLevelData levelData;

	public string characterKey;
	private int currentLevel;

	[SerializeField] private Animator upgradeItemAnimator;
	[SerializeField] private GameObject fillProgressShine;
	[SerializeField] private GameObject fillBackgroundShine;
	[SerializeField] private ParticleSystem fullParticle;
		
	//for highlighting the buy button
	public ImageHighlighter buyButtonHighlighter;
	#endregion

	// PROGRESSION
	#region FSM Fields
	private Fsm Fsm;
	/// <summary>
	/// Event names for the transitions declared at the end of PrepareFsm; sending an event a state
	/// has no transition for moves nothing.
	/// </summary>
	private const string PLAY				= "Play";
	private const string PREFILL_DONE		= "PreFill_Done";
	private const string POST_FILL_INC		= "PostFill_Incomplete";
	private const string POST_FILL_FULL		= "PostFill_FULL";
	private const string RESET				= "Reset";
	#endregion
	/// <summary>
	/// Duration in seconds of the scripted bar fill in the fill state.
	/// </summary>
	private const float FILL_TIME			= 0.25f;
	private float fillStartingValue;
	private float fillTargetValue;
	private float fillDiffValue;
	private float currentFillTimer;
	
	private void PrepareFsm()
	{
		// The GameObject name is appended so each row's machine carries a distinct name.
		Fsm = new Fsm("RivrUpgradeItemFsm_" + this.name);
		var idle		= Fsm.AddState("idle");
		var preFill		= Fsm.AddState("pre_fill");
		var fill		= Fsm.AddState("fill");
		var incomplete	= Fsm.AddState("post_fill_inc");
		var full		= Fsm.AddState("post_fill_full");
				
		// IDLE
		idle.AddAction(new FsmDelegateAction(idle, delegate(FsmState owner) 
		{
			fillProgressShine.SetActive(false);
			fillBackgroundShine.SetActive(false);
			
			// Re-enables buying once the machine returns to idle; DidPressBuy disables it, which
			// blocks a second purchase while the fill animation runs.
			buyButton.enabled = true;
			Debug.Log("Buy Enabled");
		}));
		
		// PRE_FILL
		preFill.AddAction(new FsmDelegateAction(preFill, delegate(FsmState owner) 
		{
			fillProgressShine.SetActive(true);
			// The machine leaves pre_fill only when PreFillAnimatorDone sends PREFILL_DONE.
			upgradeItemAnimator.SetTrigger("PreFill");
		}));
		
		// FILL
		fill.AddAction(new FsmDelegateAction(fill, 
			delegate(FsmState owner) 
			{
				currentFillTimer = 0.0f;
				// Example: going from level 2 to 3 of 5 gives a start of 0.4, a target of 0.6 and
				// a diff of 0.2.
				fillDiffValue = fillTargetValue - fillStartingValue;
			},
			
			delegate(FsmState owner) 
			{
				// Continuing the example, at 0.125 s the fill is 0.4 + 0.2 × 0.5 = 0.5. The frame
				// that reaches 0.25 s sends the event instead of setting the fill, and SetLevel in
				// the post state then sets it to 3/5.
				currentFillTimer += Time.deltaTime;
				if (currentFillTimer >= FILL_TIME)
					owner.SendEvent(fillTargetValue >= 1.0f ? POST_FILL_FULL : POST_FILL_INC);
				else
					progressBar.SetProgressBarFill(fillStartingValue + fillDiffValue * (currentFillTimer / FILL_TIME));
			},
			
			null,
			null));
		
		// POST_FILL_INC
		incomplete.AddAction(new FsmDelegateAction(incomplete, delegate(FsmState owner) 
		{
			// Snaps the bar and texts to the new level; this state waits until
			// PostFillAnimationDone sends RESET.
			SetLevel(currentLevel);
		}));
		
		// POST_FILL_FULL
		full.AddAction(new FsmDelegateAction(full, delegate(FsmState owner)
		{
			Invoke("ShowShine", 0.5f);
			fullParticle.Play();
			SetLevel(currentLevel);
			// Unlike the incomplete state, this one returns to idle immediately instead of waiting
			// for the animation event.
			owner.SendEvent(RESET);
		}));
		
		idle.AddTransition(PLAY, preFill);
		preFill.AddTransition(PREFILL_DONE, fill);
		fill.AddTransition(POST_FILL_INC, incomplete);
		fill.AddTransition(POST_FILL_FULL, full);
		incomplete.AddTransition(RESET, idle);
		full.AddTransition(RESET, idle);
		
		// Starting in idle runs its action, so the buy button is enabled as soon as the row
		// starts.
		Fsm.Start("idle");
	}
	#region Animation
	void ShowShine()
	{
		fillProgressShine.SetActive(true);
		upgradeItemAnimator.SetTrigger("PreFill");
		Invoke("HideShine", 1f);
	}
	
	void HideShine()
	{
		fillProgressShine.SetActive(false);
	}
	
	#region AnimationEvent
	/// <summary>
	/// Reached only through the animator; each of these forwards an animation moment into the
	/// machine or the shine objects.
	/// </summary>
	public void PreFillAnimatorDone()
	{
		Fsm.SendEvent(PREFILL_DONE);
	}
	
	public void PostFillAnimationEarlyStart()
	{
		fillProgressShine.SetActive(false);
		fillBackgroundShine.SetActive(true);
		upgradeItemAnimator.SetTrigger("PostFill");
	}
	
	public void PostFillAnimationDone()
	{
		Fsm.SendEvent(RESET);
	}
	#endregion

	#endregion

	#region MonoBehaviour Implementation
	private void Start()
	{
		PrepareFsm();
	}
	
	private void Update()
	{
		Fsm.Update();
	}
	#endregion

	#region Methods
	public void SetData(RivrUpgradeData data)
	{
		rivrUpgradeData = data;
		
		icon.sprite = data.icon;
		icon.SetNativeSize();
	}
	
	/// <summary>
	/// levelData at index currentLevel holds the price of the next purchase. Example with maxLevel
	/// 5: level 2 uses levelData[2] and key suffix 3. Level 5 uses levelData[4] and suffix 5
	/// (clamped from 6), and shows the maxed button.
	/// </summary>
	public void SetLevel(int upgradeLevel)
	{
		currentLevel = upgradeLevel;
		progressBar.SetProgress(currentLevel, rivrUpgradeData.maxLevel);

		string key = rivrUpgradeData.upgradeKey + "." + Mathf.Clamp(currentLevel + 1, 1, rivrUpgradeData.maxLevel);
        if (currentLevel < rivrUpgradeData.maxLevel)
		{
            levelData = rivrUpgradeData.levelData[currentLevel];
            buyButton.gameObject.SetActive(true);
            buyButtonMaxed.gameObject.SetActive(false);
            
        }
		else
		{
            levelData = rivrUpgradeData.levelData[currentLevel - 1];
            buyButton.gameObject.SetActive(false);
            buyButtonMaxed.gameObject.SetActive(true);
        }


        title.text = Localizer.GetText(Localizer.GetUpgradesTitleKey(key));
        description.text = Localizer.GetText(Localizer.GetUpgradesDescriptionKey(key));
		price.text = levelData.price.ToString();
	}

	public void AnimateToLevel(int upgradeLevel)
	{
		// The float cast avoids integer division, and the clamps keep both fractions within 0 to
		// 1.
		fillStartingValue = Mathf.Max(0.0f, (float)currentLevel / rivrUpgradeData.maxLevel);
		fillTargetValue = Mathf.Min(1.0f, (float)upgradeLevel / rivrUpgradeData.maxLevel);
		
		// The level is stored before the animation starts, so SetLevel in the post-fill states
		// shows the new level.
		currentLevel = upgradeLevel;

		Fsm.SendEvent(PLAY);
	}
	
	public void DidPressBuy()
	{
		// If any of the three checks fails, the same modal about coins and the shop is shown.
		if (levelData.price <= PlayerDataManager.Instance.GetCoins() && RivrDataManager.Instance.CanUpgradeRivrUpgradeWith(characterKey, rivrUpgradeData.upgradeKey) && buyButton.enabled)
		{
			buyButton.enabled = false;
			PlayerDataManager.Instance.ConsumeCoins(levelData.price);
			// Notifying the delegate before AnimateToLevel means the frame's refresh still sees
			// the old currentLevel for this row.
			itemDelegate.DidSelectItem(rivrUpgradeData.upgradeKey);
			AnimateToLevel(currentLevel + 1);

			// currentLevel is already the new level here, while levelData is still the old level's
			// entry, so coinsSpent equals the amount just consumed.
			RMAnalyticsHelper.OnRivrUpgradePurchased(new RivrUpgradePurchasedData() {
				characterID = RMAnalyticsHelper.ParseCharacterID(characterKey),
				upgradeID = rivrUpgradeData.upgradeKey,
				upgradeLevel = currentLevel,
				coinsSpent = levelData.price,
				coins = (int)PlayerDataManager.Instance.GetCoins(),
				discounted = false
			});

			Debug.Log("Buy Disabled");
		}
        else
		{
			RMFrameManager.Instance.ShowBasicModal(
				Localizer.GetText("prompts.notenoughcoins"), 
				Localizer.GetText("prompts.navigate.shop"), "inapp", string.Empty);
		}
	}
	
	public void RefreshForNextLevel()
	{
		if (buyButtonHighlighter == null)
		{
			return;
		}
		
		//refresh animations
		double coinsHeld = PlayerDataManager.Instance.GetCoins();
		// Example with maxLevel 5: at level 3 the next purchase is priced by levelData[4]; at
		// level 4 the next level is 5, so there is nothing further to buy and highlights are
		// turned off.
		int nextLevel = currentLevel + 1;
		
        if (nextLevel < rivrUpgradeData.maxLevel)
		{
            RivrUpgradeLevelData nextLevelLocal = rivrUpgradeData.levelData[nextLevel];
			
			if (coinsHeld < nextLevelLocal.price)
			{
				buyButtonHighlighter.DisableHighlights();
			}
			else
			{
				buyButtonHighlighter.EnableHighlights();
			}
		}
        else
		{
            buyButtonHighlighter.DisableHighlights();
        }
		
	}
	
	public void RefreshForCurrentLevel()
	{
		if (buyButtonHighlighter == null)
		{
			return;
		}
		
		//refresh animations
		double coinsHeld = PlayerDataManager.Instance.GetCoins();
		
		// Uses levelData from the last SetLevel; at max level that is the final entry's price.
		if (coinsHeld < levelData.price)
		{
			buyButtonHighlighter.DisableHighlights();
		}
		else
		{
			buyButtonHighlighter.EnableHighlights();
		}
	}
	#endregion
}
