/*
 * Builds the shop screen. Start creates one item row per entry in the in-app list, registers this
 * frame as each row's item source, then hides the promo button and asks the promo manager for
 * promo sets. When the fetch callback arrives, it picks one set by advancing the gacha manager's
 * lastSetIndex and fills the button from the first active item that has a matching promo-bundle
 * entry. That set's expiryDate drives the countdown text every frame while the button is active.
 * Refresh runs on each focus and fills the piggy bank and doubler labels, preferring the store
 * price over the list's priceString.
 */
using PlayFab;
using PlayFab.ClientModels;
using NorriZo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using Common.Audio;
using Lanretor;
using Lanretor.UI;
using Lanretor.Util;
using Lanretor.Monetization;
using SmartLocalization.Editor;
using System;
using Lanretor.PlayFab;

public class InAppFrame : ScalingFrame, IInAppItemSource
{
    
    [SerializeField]
    InAppList inAppList;
    [SerializeField]
    GameObject inAppItem;
    [SerializeField]
    Transform container;

    public Text piggyBankPrice;
    public Text piggyBankCoins;

    public Text coinMultiplierPrice;
    public Button coinMultiplierButton;

	public Button promoButton;
	public Text promoButtonBannerTitle;
	public Text promoButtonXValueText;
	public Text promoButtonDescriptionText;
	public Image promoButtonImage;
	public Text promoButtonCostText;
	public Text promoButtonOfferEndsText;
	/// <summary>
	/// End time of the promo set being shown, set in the fetch callback; until then it holds the
	/// default value, so TimeRemainingToCollect clamps the result to 0.
	/// </summary>
	DateTime expiryDate;
    [SerializeField] CoinDoublerButtonFX coinDoublerFX;

	/// <summary>
	/// Promo bundle matched in ShowPromo and bought by DidPressBuyBundleButton; it stays null until
	/// a set's active item matches a promo-bundle product ID.
	/// </summary>
	InAppData inAppData;

    Animator _animator;
    
    void Start()
    {
        foreach (InAppData data in inAppList.GetInAppList())
        {
            GameObject item = Instantiate(inAppItem, container);
            item.GetComponent<InAppItem>().SetData(data);
            item.GetComponent<InAppItem>().inAppSource = this;
        }
        promoButton.gameObject.SetActive(false);
        ShowPromo();

        _animator = GetComponent<Animator>();

        // When this frame opens over a frame that is already current, the animator's FadeInBG flag
        // is cleared.
        if (RMFrameManager.Instance.CurrentFrame != null)
        {
            _animator.SetBool("FadeInBG", false);
        }
    }

    public override void DidPressAndroidBack()
    {
        // Only the focused frame reacts, so a back press does not close a frame that sits under
        // another one.
        if (isFocused)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    public override void DidFocus()
    {
        base.DidFocus();
        Refresh();
    }

    public override void DidPressBack()
    {
        _animator.SetTrigger("Exit");
        // The close waits 0.25 seconds so the Exit animation can play; Invoke finds BaseBack by
        // its name string, so renaming that method would break this call.
        Invoke("BaseBack", 0.25f);
    }

    /// <summary>
    /// Wraps base.DidPressBack in a named method so Invoke can reach it after the delay.
    /// </summary>
    void BaseBack()
    {
        base.DidPressBack();
    }

    public void Refresh()
    {
        piggyBankCoins.text = PlayerDataManager.Instance.GetPigCoins().ToString();
        string price = PurchaseManager.Instance.GetPriceForProductId(inAppList.piggyBankInApp.productID);
        if (price != null) {
			piggyBankPrice.text = price;
		} else {
			piggyBankPrice.text = inAppList.piggyBankInApp.priceString;
        }

        // Once the doubler is owned, the button is disabled and the label shows the localized
        // activated text instead of a price.
        if (PlayerDataManager.Instance.IsCoinMultiplierBought())
        {
            if (coinDoublerFX != null)
            {
                coinDoublerFX.activationEffect();
            }
            coinMultiplierPrice.text = Localizer.GetText("shopitem.doubler.activated");
            coinMultiplierButton.interactable = false;
        }
        else
        {
            string coinPrice = PurchaseManager.Instance.GetPriceForProductId(inAppList.coinMultInApp.productID);
            if (coinPrice != null)
            {
				coinMultiplierPrice.text = coinPrice;
			}
            else
			{
				coinMultiplierPrice.text = inAppList.coinMultInApp.priceString;
			}
			coinMultiplierButton.interactable = true;
        }
    }

    public void DidPressPiggyBank()
    {
        RMFrameManager.Instance.ShowPiggyBankFrame();
    }

    public void DidPressCoinMultiplier()
    {
        PurchaseManager.Instance.Purchase(inAppList.coinMultInApp.productID);
    }

	void Update ()
	{
        base.Update();
		if (promoButton.gameObject.activeSelf)
			UpdateTimer();	
	}

	/// <summary>
	/// Seconds left until expiryDate, measured against local time and clamped at 0; for example,
	/// 90.7 seconds left returns 90 because the int cast truncates.
	/// </summary>
	public int TimeRemainingToCollect()
	{
		var currentDate = System.DateTime.Now;
		TimeSpan timeLeft = expiryDate - currentDate;
		int delta = ( int )timeLeft.TotalSeconds;
		if (delta < 0)
			delta = 0;

		return delta;
	}

	void UpdateTimer()
	{
		int delta = TimeRemainingToCollect();
        if (delta < 0)
            delta = 0;
        // Worked example: 3725 seconds gives hours "01", mins "02" and secs "05", shown as
        // "01:02:05"; 125 seconds gives hours "00", so only "02:05" is shown.
        string hours = Mathf.Floor(delta / (60 * 60)).ToString("00");
		string mins = ((delta % (60 * 60)) / 60).ToString ("00");
		string secs = ((delta % (60 * 60)) % 60).ToString ("00");
		if ( int.Parse(hours) > 0){
		    promoButtonOfferEndsText.text = "" + hours + ":" + mins + ":" + secs;   
        }else{
		    promoButtonOfferEndsText.text = "" + mins + ":" + secs;   
        }
        // When the countdown reaches zero, the fixed promo-over text replaces the timer.
        if (delta == 0)
        {
			promoButtonOfferEndsText.text = "Promo Over";
            RefreshPromo();

        }
        
	}

    public void RefreshPromo()
    {
    }

    /// <summary>
    /// The placeholders stay visible and the button stays hidden and disabled until the
    /// asynchronous fetch callback fills them in.
    /// </summary>
    public void ShowPromo() {

		promoButtonBannerTitle.text = "Loading...";
		promoButtonXValueText.text = "Loading...";
		promoButtonDescriptionText.text = "Loading...";
		promoButtonCostText.text = "Loading...";

		promoButton.enabled = false;

		promoButton.gameObject.SetActive(false);

		// An empty set list never enters the loop, so the modulo below never divides by zero and
		// the button stays hidden.
		RMPromoManager.Instance.FetchPromos ((RMPromoManager rmPromoManager, List<PlayFabPromoItemSet> promoItemsSets) => {

			promoButton.enabled = true;

			int i = 0;
			foreach (PlayFabPromoItemSet promoItemSet in promoItemsSets) {

				// skip all but the next set to show
				if((GachaManager.Instance.lastSetIndex+1)%promoItemsSets.Count != i++)continue;

                expiryDate = promoItemSet.endDate;

				GachaManager.Instance.lastSetIndex++;

				Debug.Log("*********************PromoSetName: " + promoItemSet.name);
				Debug.Log("PromoSetID: " + promoItemSet.setID);

				// The button is shown only when the chosen set has at least one active item.
				if( promoItemSet.activeItems.Count <= 0) {
                    promoButton.gameObject.SetActive(false);
				} else {
					promoButton.gameObject.SetActive(true);
				}
                
                // Only the first active item is used, because of the break at the end of this loop
                // body.
                foreach (var itemID in promoItemSet.activeItems) {

					// The matching bundle's priceString is written first, and the store price
					// overwrites it when the store has one.
					foreach (InAppData inAppData in inAppList.GetPromoBundleInAppList())
					{
						if (inAppData.productID == itemID)
						{
							this.inAppData = inAppData;

							promoButtonCostText.text = ""+inAppData.priceString;
			      string price = PurchaseManager.Instance.GetPriceForProductId(inAppData.productID);
			      if (price != null) {
				      promoButtonCostText.text = price;
			      }

							break;
						}
					}
                    var promoItem = PlayFabPromoManager.Instance.availablePromoItemsDict[itemID];
	              
	                Debug.Log("*********************PlayFabPromoItem:");
	                Debug.Log("productID: " + promoItem.productID);
	                Debug.Log("name: " + promoItem.name);
	                Debug.Log("type: " + promoItem.type);
	                Debug.Log("virtualCurrency: " + promoItem.virtualCurrency);
	                Debug.Log("virtualPrice: " + promoItem.virtualPrice);
	                Debug.Log("promoItem.customData[badge]: " + promoItem.customData["badge"]);
						
					promoButtonBannerTitle.text = promoItemSet.name;
	                // Only the first two characters of the badge are shown, so the badge string
	                // must be at least two characters long for Substring to succeed.
	                promoButtonXValueText.text = (promoItem.customData["badge"] as string).Substring(0, 2);
	                promoButtonDescriptionText.text = promoItem.name;
 
	                foreach (PlayFabGameContent content in promoItem.contents) {
	                    Debug.Log("*********************PlayFabGameContent:");
	                    Debug.Log("contentID: " + content.contentID);
	                    Debug.Log("name: " + content.name);
	                    Debug.Log("type: " + content.type);
	                    Debug.Log("quantity: " + content.quantity);
	                }
                
					// Records the show time and the set's lastShownIndex on every saved promo
					// entry whose SetID matches this set.
					foreach (RMPromoSetData promoData in PlayerDataManager.Instance.SaveData.PromoDataList)
					{
						if (promoData.SetID.Equals(promoItemSet.setID))
						{
							promoData.LastShownDate = DateTime.Now.ToString();
							promoData.LastShownItemIndex = promoItemSet.lastShownIndex;
						}
					}
					break;
                }
				break;
                
			}
		});
       
	}


	public void DidPressBuyBundleButton() {

		// Records where the purchase reward effects should spawn, then buys the promo shown.
		SingletonBehaviour<PurchaseReceiver>.Instance.spawnPosition = transform.position;
		// Buys whichever bundle ShowPromo last matched into the inAppData field.
		PurchaseManager.Instance.Purchase(inAppData.productID);
	
	}

	public void BuyItem(String productId)
	{	
	}

    public void BuyItem(int coinsBought)
    {
    }
}
