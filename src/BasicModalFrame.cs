/*
 * Shows a one-button message whose confirm and back actions depend on the redirectOption string
 * given to SetData: characterselect, inapp and adfailed redirect elsewhere, and any other value
 * just closes the modal.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanretor;

public class BasicModalFrame : ScalingFrame {
    public Text mainText;
    public Text buttonText;

    private string redirectOption;
    private string redirectKey;
    
    public override void DidPressAndroidBack() {
        if(isFocused) {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }
    
    public override void DidPressBack() {
        // After a failed ad, back goes to the results screen instead of closing the modal.
        if(redirectOption == "adfailed") {
            Lanretor.Util.SingletonBehaviour<GameManager>.Instance.ShowResultsEvent();
        } else {
            base.DidPressBack();
        }
    }

    public void SetData(string mainText, string buttonText, string redirectOption, string redirectKey = "") {
        this.mainText.text = mainText;
        this.buttonText.text = buttonText;
        this.redirectOption = redirectOption;
        this.redirectKey = redirectKey;
    }

    public void DidPressConfirm() {
        if(redirectOption == "characterselect") {
            Lanretor.Util.SingletonBehaviour<GameManager>.Instance.currentStoreCharacter = redirectKey;
            // redirectKey names the character to focus in the store; frames are unwound to the
            // main menu before character select opens.
            NorriZo.RMFrameManager.Instance.HideToIdentifier("mainmenu", true);
            NorriZo.RMFrameManager.Instance.ShowCharacterSelect();
        } else if(redirectOption == "inapp") {
            // The shop access location is set before the in-app frame opens, so the purchase is
            // recorded as coming from the quick shop.
            GameDataManager.Instance.shopAccessLocation = ShopItemPurchaseLocation.QuickShop;
            DidPressBack();
			NorriZo.RMFrameManager.Instance.ShowInAppFrame();
        } else if(redirectOption == "adfailed") {
            Lanretor.Util.SingletonBehaviour<GameManager>.Instance.ShowResultsEvent();
        } else {
            DidPressBack();
        }
    }
}
