/*
 * Runs the gachapon prize screen through a small state machine built in PrepareFsm: Idle,
 * ConfirmPurchase, MachineAnim, ShowResult and Close. A purchase rolls a rarity, picks a character
 * or accessory from the randomizer, records it with PlayerDataManager, and pays with a held
 * gachapon or with coins. It then fills the prize UI and sends analytics. With showInitialReward
 * set, every held gachapon is opened at once into prizesList and prizeRolls, and the prizes are
 * shown one per tap through gachaIndex. Tutorial events can force a free character or a
 * single-prize run, and public callbacks plus Update's tap handling control animation timing and a
 * 25x time-scale speed-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Characters;
using Common.Audio;
using Common.Fsm;
using Tutorial;
using Lanretor;
using Lanretor.Events;
using Lanretor.Util;
using UniversalEvents;
using Common.Analytics;
using UnityEngine.Events;

public class GachaponFrame : ScalingFrame {
	/// <summary>
	/// Multiplies each character's positionOffsetSelected before it becomes the prize model's local
	/// position under prizeParent.
	/// </summary>
	private const float CSF_TO_GF_MAGIC_NUMBER = 0.004285714f;
	/// <summary>
	/// False from MachineAnim entry until DoneAnimation(true); Update reads it to choose between
	/// advancing to the next queued prize and speeding up or opening the ball.
	/// </summary>
	public bool	doneAnimating = true;

	[SerializeField]
	private	CharacterList 			masterList;
	[SerializeField]
	private Transform 				prizeParent;
	[SerializeField]
	private RandomizedOddsList 		randomizer;
	[SerializeField]
	private AnimatorTrigger 		gachaMachine;
	[SerializeField]
	private AnimatorTrigger 		openGachaBall;
	[SerializeField]
	private Text 					prizeName;
	[SerializeField]
	private Text 					prizeDescription;
	[SerializeField]
	private Text 					subtitle;
	[SerializeField]
	private GameObject 				star1;
	[SerializeField]
	private GameObject 				star2;
	[SerializeField]
	private GameObject 				star3;
	[SerializeField]
	private GameObject 				anotherOneText;
	[SerializeField]
	private GameObject 				winAPrizeText;
	[SerializeField]
	private ParticleSystem 			common;
	[SerializeField]
	private ParticleSystem 			rare;
	[SerializeField]
	private ParticleSystem 			epic;
	[SerializeField]
	private ParticleSystem 			legendary;
	[SerializeField]
	private ParticleSystem 			characterParticles;
	/// <summary>
	/// Queue of prizes rolled by UnlockAllGachas; gachaIndex points at the next one to show and
	/// must stay in step with prizeRolls, which is filled in the same iteration.
	/// </summary>
	private List <CharacterSkinRarityItem> prizesList = new List<CharacterSkinRarityItem>();
	// Per prize of prizesList: whether it is a character, and whether it is a duplicate.
	private List <bool[]> prizeRolls = new List<bool[]>();

	[SerializeField]
	private UnityEvent 				resetEvents;
	[SerializeField]
	private Text 					gachaponPrice;
	[SerializeField]
	protected RarityList 			rarityList;
	[SerializeField]
	private GameObject              characterStarPlaceholder;

	public Image 					thumbnailImage;
	public Image 					rarityImage;
	[SerializeField]
	private Outline 				titleOutline;
	private GameObject 				characterModel;

	public GameObject gachaponCoinImage;	

	private CharacterRarity 		prizeRarity;
	public bool 					showInitialReward = false;
	
	public GameObject 				result;
	public GameObject 				gachaMachineAnim;
	// what you can interact with

	public GameObject 				buyButton;
	public GameObject 				backButton;
	public GameObject 				awesomeButton;

	public TriggerEvents 			charlieGatcha; 		// reference to the script on Charlie

	// piggy coin UI elements
	[SerializeField]
	private GameObject piggyPanel;
	private Animator piggyAnimator;
	private Coroutine hidePiggyRoutine;
	[SerializeField]
	private Text piggyCoinText;

	/// <summary>
	/// Built once in PrepareFsm; every public entry point drives the screen only by sending it the
	/// event names below.
	/// </summary>
	private Fsm 					Fsm;
	private const string 			START = "Start";
	private const string 			END = "End";
	private const string 			BACK = "Back";
	private const string 			PURCHASE_CONFIRMED = "PurchaseConfirmed";
	private const string 			PURCHASE_FAILED = "PurchaseFailed";
	/// <summary>
	/// Starts true, so a tap during animation speeds time up; WaitingForTapToOpen clears it, so the
	/// next tap opens the ball at normal speed instead.
	/// </summary>
	private bool 					isTapped = true;

	public ImageHighlighter gachaButtonHighlighter;

	/// <summary>
	/// Set by the tutorial ACTIVATE_GACHAPON event and consumed (reset to false) by the next
	/// ConfirmPurchase.
	/// </summary>
	private bool freePurchase = false;
	private bool showOnlyOne = false;
	private CharacterSkinRarityItem freeCharacterItem;
	/// <summary>
	/// Indexed by (int)CharacterRarity for skins; index 5 is used for every character prize.
	/// </summary>
	private Color[] rarityColors;
	private Color[] rarityOutlineColors;

	/// <summary>
	/// Set by whichever path rolled the current prize, then read by the ShowResult action to pick
	/// particles and the piggy-bank payout.
	/// </summary>
	private bool didRollCharacter = false;
	private bool didRollDuplicate = false;
	/// <summary>
	/// Counts purchases since the last Back or failed purchase; DidPressBuy uses it to tell whether
	/// the machine is still sitting in ShowResult.
	/// </summary>
	private int boughtCount = 0;
	/// <summary>
	/// Post-incremented by ShowNextUnlockedGacha, so after the first queued prize is shown it
	/// equals 1.
	/// </summary>
	private int gachaIndex = 0;

	// tutorial-related
	private void OnEnable()
	{
		// Subscribed only while enabled, so tutorial commands arriving while the frame is inactive
		// are not seen.
		SingletonBehaviour<EventManager>.Instance.AddListener<Tutorial.TutorialActionEvent>(DidReceiveTutorialEvent);
	}

	private void OnDisable()
	{
		// Hides the piggy panel in case HidePiggyPanel was cut off before its last step.
		if (piggyPanel.activeSelf) piggyPanel.SetActive(false);

		// The singleton instance may be null here, so removal is guarded.
		var eventManager = SingletonBehaviour<EventManager>.Instance;
		if (eventManager != null) {
			eventManager.RemoveListener <Tutorial.TutorialActionEvent> (DidReceiveTutorialEvent);
		}
	}

	private void DidReceiveTutorialEvent(Tutorial.TutorialActionEvent conditionEvent)
	{
		// Each key is optional; a missing key leaves the earlier value untouched.
		if (conditionEvent.eventKey == "ACTIVATE_GACHAPON") {
			// gachapon action command
			if (conditionEvent.table.ContainsKey ("freePurchase")) this.freePurchase = (bool)conditionEvent.table["freePurchase"];
			if (conditionEvent.table.ContainsKey ("showOnlyOne")) this.showOnlyOne = (bool)conditionEvent.table["showOnlyOne"];
			if (conditionEvent.table.ContainsKey ("rarity")) {
				// The rarity arrives boxed as an int, so it is unboxed to int first and then cast
				// to the enum.
				this.prizeRarity = (CharacterRarity)(int)conditionEvent.table["rarity"];
				// The free character is picked as soon as the event arrives, not when the purchase
				// runs.
				this.freeCharacterItem = this.randomizer.GetRandomCharacter(this.prizeRarity);
			}
		}
	}

	/// <summary>
	/// Fills the result UI for one prize, spawns its model with the rolled skin, and reports the
	/// purchase to analytics; ConfirmPurchase calls it for both free and paid rolls.
	/// </summary>
	private void	LoadGachaponForCharacter(CharacterSkinRarityItem prize, bool isCharacter, bool isDuplicate)
	{
		print("Character Key: " + prize.characterKey);
		var prizeCharacterData = masterList.CharacterDataForKey(prize.characterKey);
		var rarityData = rarityList.DataForRarity(prizeCharacterData.rarity);

		prizeName.text = Localizer.GetText(Localizer.GetCharacterTitleKey(prizeCharacterData.key + ".default"));

		string accessory = SingletonBehaviour<PlayerDataManager>.Instance.GetEquippedAccessoryForCharacterKey(prizeCharacterData.key);
		thumbnailImage.sprite = prizeCharacterData.portrait;
		// Flipping is done by a 180-degree Y rotation of the thumbnail, and unflipped portraits
		// are reset explicitly because the Image is reused between prizes.
		if (prizeCharacterData.flipPortraitForBadge)
			thumbnailImage.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		else
			thumbnailImage.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

		rarityImage.sprite = rarityData.rarityStars;

		// Character prizes always use colour slot 5 and a fixed subtitle; skins take their slot
		// from the prize rarity.
		if (isCharacter)
		{
			titleOutline.enabled = true;
			prizeName.color = rarityColors[5];
			titleOutline.effectColor = rarityOutlineColors[5];
			subtitle.text = "River Rider";
		}
		else
		{
			titleOutline.enabled = true;
			prizeName.color = rarityColors[(int)prize.rarity];
			titleOutline.effectColor = rarityOutlineColors[(int)prize.rarity];

			switch (prize.rarity)
			{
				case CharacterRarity.Common:
					subtitle.text = "Common Skin";
					break;
				case CharacterRarity.Rare:
					subtitle.text = "Rare Skin";
					break;
				case CharacterRarity.Epic:
					subtitle.text = "Epic Skin";
					break;
				case CharacterRarity.Legendary :
					subtitle.text = "Legendary Skin";
					break;
			}
		}

		// Only one prize model lives under prizeParent at a time.
		if (characterModel != null) Destroy(characterModel);
		
		print("Character Key: " + prize.characterKey);
		characterModel = Instantiate(prizeCharacterData.shopPrefab, prizeParent);
		characterModel.	transform.localScale = Vector3.one;
		// For example, an offset of (0, 70, 0) becomes (0, 0.3, 0).
		characterModel.transform.localPosition = prizeCharacterData.positionOffsetSelected * CSF_TO_GF_MAGIC_NUMBER;
		characterModel.transform.rotation = CharacterData.RotationForCharacterDirection(prizeCharacterData.facingDirection);

		// The placer is reloaded before the skin is placed so that it works against the freshly
		// instantiated model.
		CharacterSkin skin = prizeCharacterData.ShopSkinForKey (prize.skinKey);
		CharacterSkinPlacer skinPlacer = characterModel.GetComponent <CharacterSkinPlacer> ();
		skinPlacer.ReloadPlacers ();
		skinPlacer.PlaceCharacterSkin (skin);
		skinPlacer.SetTint (0f);

		// This replaces the default title set above with the title of the specific skin.
		prizeName.text = Localizer.GetText(Localizer.GetCharacterTitleKey (prizeCharacterData.key + "." + skin.skinKey));
		prizeDescription.text = Localizer.GetText(Localizer.GetCharacterDescriptionKey (prizeCharacterData.key + "." + skin.skinKey));

		// Analytics Helper
		var gachaponPurchasedData = new GachaponPurchasedData();
		gachaponPurchasedData.characterSetID = "Rapid Forest";
		gachaponPurchasedData.characterID = RMAnalyticsHelper.ParseCharacterID(prizeCharacterData.key);
		gachaponPurchasedData.characterRarity = RarityClass.FromCharacterRarity(prizeCharacterData.rarity);
		gachaponPurchasedData.skinID = skin.skinKey;
		gachaponPurchasedData.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);
		gachaponPurchasedData.isDuplicate = isDuplicate;
		// Piggy-bank coins are reported only for duplicates, using the same Balance value that
		// ShowResult pays out.
		gachaponPurchasedData.coinsReceived = isDuplicate ? Balance.GachaDuplicatePiggyBank(prize.rarity) : 0;
		gachaponPurchasedData.coinsSpent = Balance.GACHAPON_COST;
		gachaponPurchasedData.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
		gachaponPurchasedData.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
		gachaponPurchasedData.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();
		gachaponPurchasedData.discounted = false;
		gachaponPurchasedData.gameLocation = GameDataManager.Instance.gachaAccessLocation;
		RMAnalyticsHelper.OnGachaponPurchased(gachaponPurchasedData);

		// disable coin frame
		SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ActivateBoolEvent("CoinFrameLock", false));
	}

	// Use this for initialization
	void			Start ()
	{
		// With gachapons in stock, the buy, another-one and back controls start hidden; otherwise
		// the price label shows the coin cost.
		if (SingletonBehaviour<GachaManager>.Instance.GetGachapons() > 0)
		{
			buyButton.SetActive(false);
			anotherOneText.SetActive(false);
			backButton.SetActive(false);
		}
		else
		{
			gachaponPrice.text = Balance.GACHAPON_COST.ToString();
			gachaponCoinImage.SetActive(true);
		}

		// The colour arrays are filled after this call; nothing reached from PrepareFsm here reads
		// them, because only LoadGachaponForCharacter uses them and it runs from a later START.
		PrepareFsm();

		// assign rarity colors
		// common, rare, epic, legendary, shiny, chase

		rarityColors = new Color[6] { 
			Color.white, 
			Color.white, 
			new Color(0.21f, 0.54f, 0.99f), 
			Color.magenta, 
			Color.yellow,
			new Color(0.20f, 0.91f, 0.93f),
		};

		// Outline colours are parallel to rarityColors and must keep the same length and order.
		rarityOutlineColors = new Color[6] {
			new Color(24 / 255f, 89 / 255f, 128 / 255f),
			new Color(24 / 255f, 89 / 255f, 128 / 255f),
			new Color(0.11f, 0.13f, 0.27f),
			new Color(62 / 255f, 40 / 255f, 62 / 255f),
			new Color(139 / 255f, 97 / 255f, 34 / 255f),
			new Color(0.65f, 0.05f, 0.95f),
		};

		piggyAnimator = piggyPanel.GetComponent<Animator>();
	}

	public void DidPressBuy()
	{
		// After a purchase the machine sits in ShowResult, which has no START transition, so BACK
		// first returns it to Idle before START begins a new purchase.
		if (boughtCount > 0) {
			Fsm.SendEvent(BACK);
			Fsm.SendEvent (START);
		} else {
			Fsm.SendEvent(START);
		}
	}

	public void DidCloseGachapon()
	{
	}

	public void OnShake()
	{
		AudioManager.Instance.PlaySFX(AudioId.GatchaTwitch);
	}
	
	public void PlayDrumRoll()
	{
		AudioManager.Instance.PlayLongSFX(AudioId.Drumroll, false);
	}

	/// <summary>
	/// Resets any 25x speed-up and arms Update so the next tap opens the ball instead of speeding
	/// up.
	/// </summary>
	public void WaitingForTapToOpen()
	{
		SingletonBehaviour<GameManager>.Instance.SetTimeScale (1f);
		isTapped = false;
	}

	/// <summary>
	/// base.Update is called explicitly so the ScalingFrame update still runs alongside this tap
	/// handling.
	/// </summary>
	private void Update()
	{
		base.Update();

		// When animation has finished, a tap advances to the next queued prize, if any; with an
		// empty queue the tap does nothing here.
		if (Input.GetMouseButtonDown(0) && doneAnimating)
		{
			// eat the event
			if (HasNextGachaToShow())
			{
				prizeParent.gameObject.SetActive(false);
				ShowNextUnlockedGacha();
			}
		}

		else if (Input.GetMouseButtonDown (0) && !doneAnimating) 
		{
			// While isTapped is true, a tap during animation runs the game at 25x; once
			// WaitingForTapToOpen has cleared it, a tap restores 1x, re-arms the flag and fires
			// Charlie's event.
			if (Input.GetMouseButtonDown (0) && isTapped == true) {

				SingletonBehaviour<GameManager>.Instance.SetTimeScale (25f);
			}

			else 
			{
				SingletonBehaviour<GameManager>.Instance.SetTimeScale (1f);
				isTapped = true;

				charlieGatcha.EventA();
			}
		}
	}

	/// <summary>
	/// Opens every held gachapon in one pass, queuing each prize with its character and duplicate
	/// flags, and then shows the first one.
	/// </summary>
	private void UnlockAllGachas()
	{
		// The do-while runs at least once, so with zero gachapons one prize is still rolled and
		// paid for with coins.
		do
		{
			var rarity = SingletonBehaviour<GachaManager>.Instance.NextGachaponRarity();
			bool isCharacter = CharacterData.IsCharacter(rarity);
			var characterRarity = CharacterData.ConverRarity(rarity);
			// The odds are updated per roll, exactly as in the single-purchase path.
			SingletonBehaviour<PlayerDataManager>.Instance.UpdateOdds(rarity);
			if (isCharacter)
			{
				var character = randomizer.GetRandomCharacter(characterRarity);
				// The return value is recorded as the duplicate flag, which later decides the
				// piggy-bank payout in ShowResult.
				var isDuplicate = SingletonBehaviour<PlayerDataManager>.Instance.SetcharacterGachaponed(character.characterKey, true, characterRarity);
				prizesList.Add(character);
				prizeRolls.Add(new[] { true, isDuplicate });
			}
			else
			{
				var accessory = randomizer.GetRandomAccessory(characterRarity);
				var isDuplicate = SingletonBehaviour<PlayerDataManager>.Instance.SetAccessoryGachaponed(accessory.characterKey, accessory.skinKey, characterRarity);
				// Accessories won here are equipped straight away, unlike in the single-purchase
				// path.
				SingletonBehaviour<PlayerDataManager>.Instance.SetEquippedAccessoryForCharacterKey(accessory.characterKey, accessory.skinKey);
				prizesList.Add(accessory);
				prizeRolls.Add(new[] { false, isDuplicate });
			}

			// Each roll uses up one gachapon if any remain and otherwise costs GACHAPON_COST
			// coins; the loop ends when the gachapon count reaches 0, so three held gachapons give
			// three queued prizes.
			if (SingletonBehaviour<GachaManager>.Instance.GetGachapons() > 0)
			{
				SingletonBehaviour<GachaManager>.Instance.PopGachapon();
			}
			else
			{
				SingletonBehaviour<PlayerDataManager>.Instance.AddCoins(-Balance.GACHAPON_COST);
			}

			if (SingletonBehaviour<GachaManager>.Instance.GetGachapons() > 0)
			{
				gachaponPrice.text = "Open " + SingletonBehaviour<GachaManager>.Instance.GetGachapons() + " left   ";
				gachaponCoinImage.SetActive(false);
			}
			else
			{
				gachaponPrice.text = Balance.GACHAPON_COST.ToString();
				gachaponCoinImage.SetActive(true);
			}

		} while (SingletonBehaviour<GachaManager>.Instance.GetGachapons() > 0);

		// The queue holds at least one prize because the loop body always runs.
		ShowNextUnlockedGacha();
	}

	public void CallFsmActionEnd()
	{
		Fsm.SendEvent(END);
	}

	/// <summary>
	/// Called by the back button and by Android back; it clears boughtCount so the next Buy does
	/// not send an extra BACK.
	/// </summary>
	public void CallFsmBackPressed()
	{
		boughtCount = 0;
		// In initial-reward mode, back leaves only after the last queued prize has been shown;
		// earlier presses are ignored.
		if (showInitialReward)
		{
			// We do this because it is possible for this button to be hit when
			// the image is not shown.
			if (!HasNextGachaToShow())
			{
				// Re-enable the coin frame
				SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ActivateBoolEvent("CoinFrameLock", true));
				DidPressBack();
			}
		}
		else
		{
			// Only Idle (to Close) and ShowResult (to Idle) have a BACK transition.
			Fsm.SendEvent(BACK);
		}
	}



	/// <summary>
	/// Counts the piggy-bank label up from piggyCoinsBeforeGain over one second after a 0.85 s
	/// delay.
	/// </summary>
	private IEnumerator PiggyCoinGain(int p_coinsToGain)
	{
		yield return new WaitForSeconds(0.85f);
		
		float totalDuration = 1f;
		float progress = 0f;

		float startValue = (float)SingletonBehaviour<GameManager>.Instance.piggyCoinsBeforeGain;
		var addedValue = (float)p_coinsToGain;

		while (progress < totalDuration)
		{
			progress += Time.deltaTime;
			
			// The clamp makes the last frame land exactly on the total; for example, a start of 40
			// and a gain of 10 show 45 halfway through and 50 at the end.
			if (progress > totalDuration) progress = totalDuration;

			// The cast to int truncates, so intermediate values round down.
			piggyCoinText.text = ((int)(startValue + (addedValue * (progress / totalDuration)))).ToString();

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Timeline from the start: coin burst at 0.25 s, GainCoins trigger at 0.75 s, Exit at 2.25 s,
	/// panel hidden at 3.0 s; the 0.85 to 1.85 s count-up of PiggyCoinGain falls inside it.
	/// </summary>
	private IEnumerator HidePiggyPanel(int coinsToGain)
	{
		yield return new WaitForSeconds(0.25f);
		SingletonBehaviour<CoinBurstSpawner>.Instance.SpawnCoinBurstToLocation(prizeParent.position, coinsToGain, piggyPanel.transform.position);
		yield return new WaitForSeconds(0.5f);
		piggyAnimator.SetTrigger("GainCoins");
		yield return new WaitForSeconds(1.5f);
		piggyAnimator.SetTrigger("Exit");
		yield return new WaitForSeconds(0.75f);
		piggyPanel.SetActive(false);
	}

	/// <summary>
	/// Shows queued prize gachaIndex and advances the index; callers must check HasNextGachaToShow
	/// first, or the list lookups go out of range.
	/// </summary>
	private void ShowNextUnlockedGacha()
	{
		var prize = randomizer.GetRandomCharacter(CharacterRarity.Common);

		// The flags are read back from prizeRolls so that ShowResult treats a queued prize like a
		// freshly bought one.
		didRollCharacter = prizeRolls[gachaIndex][0];
		didRollDuplicate = prizeRolls[gachaIndex][1];
		prizeRarity = prizesList[gachaIndex].rarity;
		prize = prizesList[gachaIndex++];

		// The back button appears only once the last queued prize is on screen.
		if (!HasNextGachaToShow())
		{
			backButton.SetActive(true);
		}

		var prizeCharacterData = masterList.CharacterDataForKey(prize.characterKey);

		if (characterModel != null) Destroy(characterModel);

		characterModel = Instantiate(prizeCharacterData.shopPrefab, prizeParent);
		characterModel.transform.localScale = Vector3.one;
		characterModel.transform.localPosition = prizeCharacterData.positionOffsetSelected * CSF_TO_GF_MAGIC_NUMBER;
		characterModel.transform.rotation = CharacterData.RotationForCharacterDirection(prizeCharacterData.facingDirection);

		CharacterSkin skin = prizeCharacterData.ShopSkinForKey (prize.skinKey);
		CharacterSkinPlacer skinPlacer = characterModel.GetComponent <CharacterSkinPlacer> ();
		skinPlacer.ReloadPlacers ();
		skinPlacer.PlaceCharacterSkin (skin);
		skinPlacer.SetTint (0f);

		prizeName.text = Localizer.GetText(Localizer.GetCharacterTitleKey (prizeCharacterData.key + "." + skin.skinKey));
		prizeDescription.text = Localizer.GetText(Localizer.GetCharacterDescriptionKey (prizeCharacterData.key + "." + skin.skinKey));

		// Analytics Helper
		var gachaponPurchasedData = new GachaponPurchasedData();
		gachaponPurchasedData.characterSetID = "Rapid Forest";
		gachaponPurchasedData.characterID = RMAnalyticsHelper.ParseCharacterID(prizeCharacterData.key);
		gachaponPurchasedData.characterRarity = RarityClass.FromCharacterRarity(prizeCharacterData.rarity);
		gachaponPurchasedData.skinID = skin.skinKey;
		gachaponPurchasedData.skinRarity = RarityClass.FromCharacterRarity(skin.rarity);
		gachaponPurchasedData.coinsSpent = Balance.GACHAPON_COST;
		gachaponPurchasedData.coins = (int)SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
		gachaponPurchasedData.iapsPurchased = SingletonBehaviour<PlayerDataManager>.Instance.GetInAppsBoughtQuantity();
		gachaponPurchasedData.rewardedAdsViewed = SingletonBehaviour<PlayerDataManager>.Instance.GetRewardedAdsViewCount();
		gachaponPurchasedData.discounted = false;
		gachaponPurchasedData.gameLocation = GameDataManager.Instance.gachaAccessLocation;
		RMAnalyticsHelper.OnGachaponPurchased(gachaponPurchasedData);

		// disable coin frame
		SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ActivateBoolEvent("CoinFrameLock", false));

		// used to be purchase so we do this
		Fsm.SendEvent(PURCHASE_CONFIRMED);
	}

	/// <summary>
	/// True while queued prizes remain; it is always false outside initial-reward mode, because
	/// only UnlockAllGachas fills the list.
	/// </summary>
	private bool HasNextGachaToShow()
	{
		return gachaIndex < prizesList.Count;
	}

	/// <summary>
	/// Also resets the time scale, which undoes any 25x speed-up from tapping.
	/// </summary>
	public void DoneAnimation(bool doneAnimation)
	{
		doneAnimating = doneAnimation;
		SingletonBehaviour<GameManager>.Instance.SetTimeScale(1f);
		// Single-prize runs leave only the awesome button; otherwise the buy controls return only
		// once the queue is empty and initial-reward mode is off.
		if (showOnlyOne)
		{
			buyButton.SetActive(false);
			anotherOneText.SetActive(false);
			backButton.SetActive(false);
			awesomeButton.SetActive(true);
		}
		else if (!HasNextGachaToShow() && !showInitialReward)
		{
			buyButton.SetActive(true);
			anotherOneText.SetActive(true);
			backButton.SetActive(true);
		}
	}

	public void DidPressAwesomeButton()
	{
		AudioManager.Instance.PlayTitleBGM();
		SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ReloadGameScene() { autoPlay = false });
		NorriZo.RMFrameManager.Instance.HideToIdentifier("postgame", true);
	}

	public override void DidPressAndroidBack ()
	{
		// Android back is ignored while this frame is unfocused or a tutorial is running.
		if ( isFocused && !TutorialManager.Instance.hasTutorial) {
			base.DidPressAndroidBack ();
			CallFsmBackPressed ();
		}
	}

	public override void DidFocus ()
	{
		base.DidFocus ();
		RefreshGachaButtonHighlight();
	}

	private void RefreshGachaButtonHighlight()
	{
		// The highlighter is optional.
		if (gachaButtonHighlighter == null) { return; }
		
		var playerCoins = SingletonBehaviour<PlayerDataManager>.Instance.GetCoins();
		// Highlights the buy button only when the coins cover one gachapon; for example, coins
		// equal to GACHAPON_COST turn it on.
		if (playerCoins < Balance.GACHAPON_COST) {
			gachaButtonHighlighter.DisableHighlights();
		} else {
			gachaButtonHighlighter.EnableHighlights();
		}
	}

	/* FSM */
	private void PrepareFsm()
	{
		// Five states are wired by the transitions below; showInitialReward enters the flow from
		// Idle through PURCHASE_CONFIRMED instead of START.
		Fsm = new Fsm("GachaponFrameFSM");

		FsmState idle = Fsm.AddState("Idle");
		FsmState confirmPurchase = Fsm.AddState("ConfirmPurchase");
		FsmState machineAnim = Fsm.AddState("MachineAnim");
		FsmState showResult = Fsm.AddState("ShowResult");
		FsmState close = Fsm.AddState("Close");

		// Idle resets the controls, unlocks the coin frame and notifies the tutorial when one is
		// running.
		idle.AddAction (new FsmDelegateAction (idle, delegate (FsmState owner)
		{
			prizeParent.gameObject.SetActive(false);
			winAPrizeText.SetActive(true);
			backButton.SetActive(true);
			anotherOneText.SetActive(false);
			awesomeButton.SetActive(false);

			SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ActivateBoolEvent("CoinFrameLock", true));

			if (SingletonBehaviour<TutorialManager>.Instance.hasTutorial) {
				SingletonBehaviour<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("did_show_gachapon"));
			}
		}));
		
		// Decides the prize and payment for one purchase: a tutorial free character, a paid roll,
		// or a failure modal.
		confirmPurchase.AddAction(new FsmDelegateAction(confirmPurchase, delegate (FsmState owner)
		{
			// The free path charges nothing, does not pop a gachapon, and always presents the
			// prize as a character.
			if (freePurchase)
			{
				buyButton.SetActive(false);
				awesomeButton.SetActive(false);
				anotherOneText.SetActive(false);
				winAPrizeText.SetActive(false);
				backButton.SetActive(false);

				// didRollDuplicate is not assigned on this path.
				didRollCharacter = true;
				freePurchase = false;
				prizeRarity = freeCharacterItem.rarity;
				LoadGachaponForCharacter(freeCharacterItem, true, false);

				gachaponPrice.text = "Open " + SingletonBehaviour<GachaManager>.Instance.GetGachapons() + " left   ";
				gachaponCoinImage.SetActive(false);

				// Ownership is recorded after the UI load, and the return value is not used here.
				SingletonBehaviour<PlayerDataManager>.Instance.SetcharacterGachaponed(freeCharacterItem.characterKey, true, prizeRarity);
				owner.SendEvent(PURCHASE_CONFIRMED);
				boughtCount++;
			}
			else if (SingletonBehaviour<PlayerDataManager>.Instance.GetCoins() >= Balance.GACHAPON_COST)
			{
				// The paid path requires coins of at least GACHAPON_COST even when a held gachapon
				// will pay instead.
				buyButton.SetActive(false);
				anotherOneText.SetActive(false);
				winAPrizeText.SetActive(false);
				backButton.SetActive(false);

				// The generated rarity decides both whether the prize is a character and the
				// CharacterRarity used for the pick.
				var rarity = SingletonBehaviour<PlayerDataManager>.Instance.GenerateGachaRarity();
				bool isCharacter = CharacterData.IsCharacter(rarity);
				prizeRarity = CharacterData.ConverRarity(rarity);
				SingletonBehaviour<PlayerDataManager>.Instance.UpdateOdds(rarity);
				didRollCharacter = isCharacter;

				// The piggy balance is captured before the roll so that PiggyCoinGain counts up
				// from the pre-duplicate value.
				SingletonBehaviour<GameManager>.Instance.piggyCoinsBeforeGain = SingletonBehaviour<PlayerDataManager>.Instance.GetPigCoins();
				piggyCoinText.text = SingletonBehaviour<GameManager>.Instance.piggyCoinsBeforeGain.ToString();

				CharacterSkinRarityItem prize;
				bool isDuplicate;
				if (isCharacter)
				{
					characterStarPlaceholder.SetActive(true);
					prize = randomizer.GetRandomCharacter(prizeRarity);
					isDuplicate = SingletonBehaviour<PlayerDataManager>.Instance.SetcharacterGachaponed(prize.characterKey, true, prizeRarity);
					didRollDuplicate = isDuplicate;
					if (!isDuplicate)
					{
						// New characters bump the global NewItemCount and set a per-character
						// "_new" flag in PlayerPrefs.
						int newItemCount = PlayerPrefs.GetInt("NewItemCount", 0);
						PlayerPrefs.SetInt("NewItemCount", newItemCount + 1);
						PlayerPrefs.SetInt(prize.characterKey + "_new", 1);
					}
				}
				else
				{
					characterStarPlaceholder.SetActive(false);
					prize = randomizer.GetRandomAccessory(prizeRarity);
					isDuplicate = SingletonBehaviour<PlayerDataManager>.Instance.SetAccessoryGachaponed(prize.characterKey, prize.skinKey, prizeRarity);
					didRollDuplicate = isDuplicate;
					if (!isDuplicate)
					{
						// New skins bump NewItemCount and a per-character skin count, and flag the
						// character-plus-skin key.
						int newItemCount = PlayerPrefs.GetInt("NewItemCount", 0);
						PlayerPrefs.SetInt("NewItemCount", newItemCount + 1);
						int newSkinCount = PlayerPrefs.GetInt(prize.characterKey + "NewSkinCount", 0);
						PlayerPrefs.SetInt(prize.characterKey + "NewSkinCount", newSkinCount + 1);
						PlayerPrefs.SetInt(prize.characterKey + prize.skinKey + "_new", 1);
					}
				}

				LoadGachaponForCharacter(prize, isCharacter, isDuplicate);

				// A held gachapon is spent first; coins are deducted only when none remain, and
				// the highlight is refreshed because the balance changed.
				if (SingletonBehaviour<GachaManager>.Instance.GetGachapons() > 0)
				{
					SingletonBehaviour<GachaManager>.Instance.PopGachapon();
				}
				else
				{
					SingletonBehaviour<PlayerDataManager>.Instance.AddCoins(-Balance.GACHAPON_COST);
					RefreshGachaButtonHighlight();
				}

				// The label shows the remaining gachapon count while any remain and reverts to the
				// coin price at zero.
				if (SingletonBehaviour<GachaManager>.Instance.GetGachapons() > 0)
				{
					gachaponPrice.text = "Open " + SingletonBehaviour<GachaManager>.Instance.GetGachapons() + " left   ";
					gachaponCoinImage.SetActive(false);
				}
				else
				{
					gachaponPrice.text = Balance.GACHAPON_COST.ToString();
					gachaponCoinImage.SetActive(true);
				}

				owner.SendEvent(PURCHASE_CONFIRMED);
				boughtCount++;
			}
			else
			{
				// Not enough coins: a modal points to the shop, the FSM goes back to Idle and the
				// purchase streak resets.
				NorriZo.RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.notenoughcoins"), Localizer.GetText("prompts.navigate.shop"), "inapp", string.Empty);
				owner.SendEvent(PURCHASE_FAILED);
				boughtCount = 0;
			}
		}));

		// In initial-reward mode, the first prize (gachaIndex 1) plays the full machine, and later
		// prizes (gachaIndex 2 and up) skip straight to the ball-opening result.
		machineAnim.AddAction(new FsmDelegateAction(machineAnim, delegate (FsmState owner)
		{
			doneAnimating = false;

			if (showInitialReward && gachaIndex > 1)
			{
				gachaMachineAnim.SetActive(false);
				result.SetActive(true);

				var trigger = result.GetComponent<AnimatorTrigger>();
				trigger.Play();
				openGachaBall.Play();
			}
			else
			{
				gachaMachine.Play();
			}

			AudioManager.Instance.PlaySFX(AudioId.MachineCoin);
			AudioManager.Instance.SwitchGachaBGM(true);
		}));
		
		// ShowResult plays the win feedback from the flags and rarity left by the rolling path.
		showResult.AddAction(new FsmDelegateAction(showResult, delegate (FsmState owner)
		{
			if (SingletonBehaviour<TutorialManager>.Instance.hasTutorial) {
				SingletonBehaviour<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("did_show_gachapon_result"));
			}

			AudioManager.Instance.PlayLongSFX(AudioId.Cheer ,false);
			AudioManager.Instance.SwitchGachaBGM(false);

			prizeParent.gameObject.SetActive(true);

			star1.SetActive(false);
			star2.SetActive(false);
			star3.SetActive(false);

			// Duplicates pay GachaDuplicatePiggyBank(prizeRarity) into the animated piggy panel.
			if (didRollDuplicate)
			{
				StartCoroutine(PiggyCoinGain(Balance.GachaDuplicatePiggyBank(prizeRarity)));
				// A running hide routine is stopped first so it cannot hide the panel during the
				// new payout.
				if (hidePiggyRoutine != null) StopCoroutine(hidePiggyRoutine);
				piggyPanel.SetActive(true);
				hidePiggyRoutine = StartCoroutine(HidePiggyPanel(Balance.GachaDuplicatePiggyBank(prizeRarity)));
			}
			
			// glow effects
			if (didRollCharacter) characterParticles.Play();
			else
			{
				switch (prizeRarity)
				{
					case CharacterRarity.Common:
						common.Play();
						break;
					case CharacterRarity.Rare:
						rare.Play();
						break;
					case CharacterRarity.Epic:
						epic.Play();
						break;
					case CharacterRarity.Legendary:
						legendary.Play();
						break;
				}
			}
			// The time scale is restored to 1 when the result appears.
			SingletonBehaviour<GameManager>.Instance.SetTimeScale(1.0f);
		}, 
		delegate(FsmState owner)
		{
		},
		delegate(FsmState owner)
		{
			// The third delegate passed to this action runs the resetEvents configured on the
			// frame.
			resetEvents.Invoke();
		},
		null));
		
		// Close restores normal time before calling DidPressBack.
		close.AddAction(new FsmDelegateAction(close, delegate (FsmState owner)
		{
			SingletonBehaviour<GameManager>.Instance.SetTimeScale (1.0f);
			DidPressBack();
		}));

		// Normal flow is Idle, START, ConfirmPurchase, PURCHASE_CONFIRMED, MachineAnim, END,
		// ShowResult, then BACK to Idle; ShowResult also re-enters MachineAnim for queued prizes.
		idle.AddTransition(START, confirmPurchase);
		idle.AddTransition(BACK, close);
		idle.AddTransition (PURCHASE_CONFIRMED, machineAnim);
		confirmPurchase.AddTransition(PURCHASE_CONFIRMED, machineAnim);
		confirmPurchase.AddTransition(PURCHASE_FAILED, idle);
		machineAnim.AddTransition(END,showResult);
		showResult.AddTransition(BACK, idle);
		showResult.AddTransition (PURCHASE_CONFIRMED, machineAnim);

		Fsm.Start("Idle");

		// Runs after the FSM has started in Idle, so the PURCHASE_CONFIRMED sent by
		// ShowNextUnlockedGacha finds Idle's transition to MachineAnim.
		if (showInitialReward) UnlockAllGachas();
	}
}
