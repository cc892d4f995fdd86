/*
 * Shows the coins stored in the piggy bank and its price, with the store price preferred over the
 * list's fallback. Buying goes through PurchaseManager. AnimatePurchase sets isAnimating, which
 * blocks back presses, and triggers Break. PlayPiggyPopParticles credits and empties the bank, and
 * DidFinishParticles clears the flag and hides the frame.
 */
using Lanretor;
using Lanretor.Util;
using Lanretor.UI;
using UnityEngine;
using UnityEngine.UI;
using Common.Audio;
using Lanretor.Monetization;
using NorriZo;

public class PiggyBankFrame : ScalingFrame {

    public InAppList inAppList;
	public Image pigImage;
    public Text quantity;
	public Button buyButton;
    public Text priceText;
    public Animator animator;

    [SerializeField] CoinRewardBurst coinRewardBurst;

    bool isAnimating;

    public ParticleSystem particles;

	void Start () {
	    UpdatePigCoins();
        UpdateButtonStatus();
		
		string price = PurchaseManager.Instance.GetPriceForProductId(inAppList.piggyBankInApp.productID);
		if (price != null) {
			priceText.text = price;
		} else {
			priceText.text = inAppList.piggyBankInApp.priceString;
		}

	}

    public override void DidPressBack()
    {
        if(!isAnimating)
            base.DidPressBack();
    }

    public override void DidPressAndroidBack()
    {
        if (isFocused)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    public void DidPressBuy() {

	    PurchaseManager.Instance.Purchase(inAppList.piggyBankInApp.productID);
    }

    void UpdatePigCoins() {
	    quantity.text =
	        Localizer.GetFormattedText("shop.bank.inside",
	            PlayerDataManager.Instance.GetPigCoins().ToString());
	}

    void UpdateButtonStatus()
    {
	    // The buy button is disabled only when the bank holds zero coins; nothing in this class
	    // enables it again.
	    if(PlayerDataManager.Instance.GetPigCoins()==0){
            buyButton.interactable = false;
	    }
    }
    
    public void AnimatePurchase() {
        isAnimating = true;
        animator.SetTrigger("Break");
        UpdateButtonStatus();
    }
    public void PlayPiggyPopParticles() {
 
        GameManager.Instance.coinsBeforeGain = (int) PlayerDataManager.Instance.GetCoins();     // need to save coins before purchase so in-game multiplier isnt applied to coins

	    PlayerDataManager.Instance.AddCoins(PlayerDataManager.Instance.GetPigCoins(), 0.85f);	// 0.85 if for balcinging purposes. 
	    
        // The burst and the credit above both read the pig coins before ConsumePigCoins runs;
        // consuming first would credit and burst the emptied amount.
        CoinBurstSpawner.Instance.SpawnCoinBurst(transform.position, PlayerDataManager.Instance.GetPigCoins());
        
        PlayerDataManager.Instance.ConsumePigCoins ();

        particles.Play();
        // Runs after the consume, so the label shows the emptied bank.
        UpdatePigCoins();
    }
    public void DidFinishParticles() {
        isAnimating = false;
        RMFrameManager.Instance.HideCurrent(true);
    }
}
