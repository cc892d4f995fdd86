/*
 * Drives a scrolling character picker: it loads every character from the list, sorts them, pads
 * both ends with empty entries and scrolls to the character requested by the store or to the
 * player's selected one. Whenever a cell becomes centered or selected, the texts, price, rarity
 * styling, buy or play button and new-accessory badge are refreshed from player data. The buttons
 * send the centered character to purchase, play, customization, the stats view, the Rivr profile
 * or the gachapon frame. Back plays an exit animation before the frame is dismissed.
 */
using EnhancedUI.EnhancedScroller;
using Lanretor.Recycler;
using Lanretor.Util;
using Lanretor.Monetization;
using UnityEngine;
using UnityEngine.UI;
using NorriZo;
using Characters;
using UniversalEvents;

public class CharacterSelectFrame : RMScrollableFrame<CharacterData>
{
	public Text descriptionText = null;
	public Image thumbnailImage = null;
	public Image rarityImage = null;
	public Text priceText = null;

	public CharacterList list;
	[SerializeField]
	private GameValues defaultValues = null;

	private CharacterData[] characters;

	[SerializeField]
	private Button backButton = null;
	[SerializeField]
	private GameObject accessoryNewBadge = null;
	[SerializeField]
	private Text accessoryNewCount = null;

	private Animator _animator = null;

	public ImageHighlighter gachaButtonHighlighter = null;

	/// <summary>
	/// After an in-app purchase completes, the centered cell's ownership is read again so a
	/// character that was just bought shows the play button.
	/// </summary>
	protected override void DidCompleteInapp(DidPurchaseInapp inapp)
	{
		RefreshCharacterStatus(scrollCentered as CharacterSelectItem);
	}

	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
	}

	protected override void Start()
	{
		// characters is filled before base.Start, because LoadData and JumpToSelected both index
		// into it.
		characters = list.GetAll();
		base.Start();
	}

	protected override void OnEnable()
	{
		// scrollCentered is null until a cell has been centered, so the badge is only refreshed on
		// later enables.
		if(scrollCentered != null)
		{
			CheckForNewAccessories((scrollCentered as CharacterSelectItem).data.key);
		}
		base.OnEnable();
	}

	public override void DidPressAndroidBack()
	{
		// Back is ignored while another frame has focus or while the back button is not
		// interactable.
		if(isFocused && backButton.interactable == true)
		{
			base.DidPressAndroidBack();
			DidPressBack();
		}
	}

	protected override void LoadData()
	{
		base.LoadData();
		data = new SmallList<CharacterData>();
		for (int i = 0; i < characters.Length; i++)
		{
			data.Add(characters[i]);
		}
		// Sorting runs before padding because it reads key and rarity from every entry and would
		// fail on the null ends.
		InsertionSort();
		// The null entries at both ends leave the characters at indices 1 to characters.Length,
		// which is the range JumpToSelected searches.
		data.Insert(null, 0);
		data.Add(null);
		scroller.ReloadData(0f);
	}

	/// <summary>
	/// Stable insertion sort: lower rarity values move to the front, and within one rarity only the
	/// first letter of the localized title is compared, so names sharing a first letter keep their
	/// list order. A pair is never swapped by name when either key is "default". Each inner pass
	/// stops at the first pair already in order, so rarities 2, 0, 1 become 0, 1, 2.
	/// </summary>
	public void InsertionSort()
	{
		for(int outerIndex = 0; outerIndex < data.Count; outerIndex++)
		{
			for(int innerIndex = outerIndex; innerIndex > 0; innerIndex--)
			{
				var upperData = data[innerIndex];
				var lowerData = data[innerIndex-1];

				char upperChar = Localizer.GetText(Localizer.GetCharacterTitleKey(upperData.key + ".default"))[0];
				char lowerChar = Localizer.GetText(Localizer.GetCharacterTitleKey(lowerData.key + ".default"))[0];

				if((int)upperData.rarity < (int)lowerData.rarity)
				{
					CharacterData holder = upperData;
					data[innerIndex] = lowerData;
					data[innerIndex-1] = holder;
				}
				else if(upperData.rarity == lowerData.rarity && upperChar < lowerChar && upperData.key != "default" && lowerData.key != "default")
				{
					CharacterData holder = upperData;
					data[innerIndex] = lowerData;
					data[innerIndex-1] = holder;
				}
				else
				{
					break;
				}
			}
		}
	}

	protected override void SelectItem(ScrollableItem item)
	{
		base.SelectItem(item);
		RMScrollableItem<CharacterData> sorted = item as RMScrollableItem<CharacterData>;
		SetTextData(selectedData);
		UpdateButtonPrice(selectedData);
		RefreshCharacterStatus(item as CharacterSelectItem);
		CheckForNewAccessories((item as CharacterSelectItem).data.key);
	}

	private void CheckForNewAccessories(string characterKey)
	{
		// The unseen accessory count is kept in PlayerPrefs under the character key plus
		// "NewSkinCount". Zero or a missing entry hides the badge.
		int count = PlayerPrefs.GetInt(characterKey + "NewSkinCount", 0);
		if(count > 0)
		{
			accessoryNewBadge.SetActive(true);
			accessoryNewCount.text = count.ToString();
		}
		else
		{
			accessoryNewBadge.SetActive(false);
		}
	}

	private void UpdateButtonPrice(CharacterData data)
	{
		// The price is looked up for the character's "default" product id; a null result means the
		// store reported no price.
		var price = PurchaseManager.Instance.GetPriceForProductId(data.GetProductID("default"));
		if(price != null)
		{
			priceText.text = price;
		}
		else
		{
			//Fallback to default data if IAP's aren't available
			priceText.text = defaultValues.GetPriceString(data.rarity).Price;
		}
	}

	protected override void JumpToSelected()
	{
		// A character requested by the store takes priority over the player's selected one. The
		// request is reset to "default" afterwards, so later openings go back to the selected
		// character.
		if(GameManager.Instance.currentStoreCharacter != "default")
		{
			for(int i = 1; i < characters.Length + 1; i++)
			{
				if(GameManager.Instance.currentStoreCharacter == data[i].key)
				{
					// The scroll position is first set to (i+1)/characters.Length, so index 3 of
					// 10 characters gives 0.4. A very short eased jump then centers that index and
					// selects it.
					scroller.ReloadData ((float)(i+1)/(float)characters.Length);
					selectedIndex = i;
					scroller.JumpToDataIndex (selectedIndex, 0.5f, 0.5f, false, EnhancedScroller.TweenType.easeOutCubic, 0.005f, SelectCurrentCell);
					SelectCurrentCell ();
				}
			}
			GameManager.Instance.currentStoreCharacter = "default";
		}
		else
		{
			for(int i = 1; i < characters.Length + 1; i++)
			{
				if(PlayerDataManager.Instance.GetSelectedCharacterKey() == data[i].key)
				{
					scroller.ReloadData ((float)(i+1)/(float)characters.Length);
					selectedIndex = i;
					scroller.JumpToDataIndex (selectedIndex, 0.5f, 0.5f, false, EnhancedScroller.TweenType.easeOutCubic, 0.005f, SelectCurrentCell);
					SelectCurrentCell ();
				}
			}
		}
	}

	public void RefreshCharacterStatus(CharacterSelectItem item)
	{
		// item is null when nothing is centered or the cell is not a CharacterSelectItem, and then
		// nothing changes.
		if(item == null)
		{
			return;
		}

		bool charPurchased = PlayerDataManager.Instance.IsCharacterPurchased(item.GetData().key);
		if (charPurchased == true)
		{
			// Only one of the buy and play buttons is shown, depending on whether the player owns
			// the character.
			buyButton.SetActive(false);
			playButton.SetActive(true);
		}
		else
		{
			buyButton.SetActive(true);
			playButton.SetActive(false);
		}
		item.UpdatePurchaseState();
	}

	public void ShowCharacterInfo()
	{
		if(scrollCentered != null && selectedData != null)
		{
			RMFrameManager.Instance.ShowCharacterStats(selectedData);
		}
	}

	public void BuyCharacter()
	{
		string product = scrollCentered.GetData().GetProductID("default");
		PurchaseManager.Instance.Purchase(product);
	}

	public void DidPressPlay()
	{
		if(scrollCentered != null)
		{
			CharacterData data = scrollCentered.GetData();
			PlayerDataManager.Instance.SetSelectedCharacterKey(data.key);
			(GameManager.Instance as ChaserGameManager).ReloadCharacter();
			RMFrameManager.Instance.PopToIdentifier("mainmenu", true);
			RMAnalyticsHelper.OnCharacterSelected(data.key, CharacterOrSkinSelectLocation.CharacterSelection);
		}
	}

	public void DidPressCustomize()
	{
		if(scrollCentered != null)
		{
			RMFrameManager.Instance.ShowAccessorySelect();
			// The accessory frame is fetched from CurrentFrame right after it is shown and is
			// handed the centered character.
			AccessorySelectFrame frame = RMFrameManager.Instance.CurrentFrame.GetComponent<AccessorySelectFrame>();
			frame.LoadCharacterData(scrollCentered.GetData());
		}
	}

	public void DidPressRivr()
	{
		if(scrollCentered != null)
		{
			RMFrameManager.Instance.ShowRivrProfile(scrollCentered.GetData().key);
		}
	}

	public override void DidPressBack()
	{
		// The exit animation gets 0.25 s before BaseBack runs. Invoke finds BaseBack by its name
		// string, so renaming that method stops the dismissal without a compile error.
		_animator.SetTrigger("Exit");
		Invoke("BaseBack", 0.25f);
	}

	private void BaseBack()
	{
		(GameManager.Instance as ChaserGameManager).ReloadCharacter();
		base.DidPressBack();
	}

	protected override ScrollableItem CreateScrollableItemForIndex (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// Each created cell is bound to its data entry, which rebuilds its model, and then gets
		// its rarity colors and size.
		CharacterSelectItem item = base.CreateScrollableItemForIndex(scroller, dataIndex, cellIndex) as CharacterSelectItem;
		item.SetData(data[dataIndex]);
		UpdateRarityParticle(item);
		RecalculateModelSize(item);
		return item;
	}

	private void UpdateRarityParticle(CharacterSelectItem item)
	{
		// Colors come from the rarity of the skin the player has equipped for this character, not
		// from the character's own rarity.
		var equippedSkinKey = PlayerDataManager.Instance.GetEquippedAccessoryForCharacterKey(item.data.key);
		RarityData skinRarityData = rarityList.DataForRarity((item.data.ShopSkinForKey(equippedSkinKey).rarity)); 
		item.SetGradientColor(skinRarityData.backgroundColor);
		item.SetInactiveColor(skinRarityData.inactiveBackgroundColor);

	}

	protected override void SetCentered (RMScrollableItem<CharacterData> item)
	{
		base.SetCentered(item);
		CharacterData data = item.GetData();
		SetTextData(data);
		UpdateButtonPrice(data);
		RefreshCharacterStatus(item as CharacterSelectItem);
		selectedData = item.GetData();
		CheckForNewAccessories(data.key);
	}

	protected override void SetTextData (CharacterData data)
	{
		base.SetTextData(data);
		var skinKey = PlayerDataManager.Instance.GetEquippedAccessoryForCharacterKey(data.key);
		RarityData skinRarity;

		// The default skin always gets Common styling for the name text, and other skins use the
		// rarity the character data gives for that skin key. The stars below still show the
		// character's own rarity.
		if(skinKey == "default")
		{
			skinRarity = rarityList.DataForRarity(CharacterRarity.Common);
		}
		else
		{
			skinRarity = rarityList.DataForRarity(data.RarityForSkinKey(skinKey)); 
		}
		RarityData characterRarity = rarityList.DataForRarity(data.rarity); 

		SetPrettyTextFormat(skinRarity);

		// The name always comes from the key plus ".default", while the description follows the
		// equipped skin through the key plus "." plus the skin key.
		nameText.text = Localizer.GetText(Localizer.GetCharacterTitleKey(data.key + ".default"));
		descriptionText.text = Localizer.GetText(Localizer.GetCharacterDescriptionKey(data.key + "." + skinKey));
		thumbnailImage.sprite = data.portrait;
		if(data.flipPortraitForBadge == true)
		{
			// Portraits marked for flipping are mirrored by a 180 degree turn about Y.
			thumbnailImage.transform.rotation = Quaternion.Euler(0, 180, 0);	
		}
		else
		{
			thumbnailImage.transform.rotation = Quaternion.Euler(0, 0, 0);	
		}

		rarityImage.sprite = characterRarity.rarityStars;
	}

	public void DidPressGachapon()
	{
		GameDataManager.Instance.gachaAccessLocation = GachaponPurchaseLocation.CharacterSelection;
		RMFrameManager.Instance.MinimizeCurrent(true);
		RMFrameManager.Instance.ShowGachaponFrame();
	}

	public override void DidUnfocus ()
	{
		base.DidUnfocus();
		// A jump tween that is still running is finished at once when another frame takes focus.
		scroller.ForceTweenJumpComplete();
	}

	public override void DidFocus ()
	{
		base.DidFocus ();
		// The equipped skin may have changed while another frame was on top, so the centered
		// cell's texts, model and colors are reloaded and the scroller snaps to it.
		_animator.SetBool("WillFadeInBG", false);
		if(scrollCentered != null)
		{
			CharacterSelectItem item = scrollCentered as CharacterSelectItem;
			SetTextData(selectedData);
			item.ReloadItem();
			UpdateRarityParticle(item);
			item.UpdateCentered(true);
			scroller.Snap();
		}
		RefreshGachaButtonHighlight();
	}

	private void RefreshGachaButtonHighlight()
	{
		if(gachaButtonHighlighter == null)
		{
			return;
		}
		double coinValue = PlayerDataManager.Instance.GetCoins();
		// The gachapon button is highlighted only when the player's coins cover its cost.
		if(coinValue < Balance.GACHAPON_COST)
		{
			gachaButtonHighlighter.DisableHighlights();
		}
		else
		{
			gachaButtonHighlighter.EnableHighlights();
		}
	}

}
