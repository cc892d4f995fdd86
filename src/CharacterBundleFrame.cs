/*
 * Shows two purchase offers for a character. The left tile is a single skin or a bundle; the right
 * tile is a bundle showing the summed prices of its individual skins next to its own price.
 * LoadCharacter builds both tiles and stores their product ids. A click on a tile starts a
 * purchase and closes the frame, while backing out closes it and records a declined trial.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanretor.UI;
using UnityEngine.Events;
using Characters;
using Lanretor.Formats;
using Lanretor.Monetization;
using Lanretor;
using Lanretor.Util;

public class CharacterBundleFrame : ScalingFrame
{

    [SerializeField] private CharacterInappList characterList;
    [SerializeField] private CharacterList characters;
    
    public Transform spawnRoot;
    public GameObject singleObject;
    public GameObject bundleObject;

    private string productIDLeft;
    private string productIDRight;
    /// <summary>
    /// Character key of the left item, used when reporting a declined trial.
    /// </summary>
    private string characterKey;

    public override void DidPressAndroidBack()
	{
		if (isFocused)
		{
			base.DidPressAndroidBack();
			DidPressBack();
		}
	}

    /// <summary>
    /// Both items are instantiated, parented under spawnRoot, reset in scale and position, and
    /// wired to LeftClick or RightClick. Prices come from PurchaseManager by product id.
    /// </summary>
    public void LoadCharacter(CharacterSkinItem left, CharacterSkinItem right) {
        ////
        // Left
        ////
        characterKey = left.characterKey;
        GameObject l = InstanceOf(left);
        CharacterBundleFrameItem li = l.GetComponent<CharacterBundleFrameItem>();

        productIDLeft = characterList.GetProductIDForCharacterSkin(left);
        CharacterInAppData lida = characterList.GetCharacterInappData(left);
        l.transform.SetParent(spawnRoot);
        l.transform.localScale = Vector3.one;
        l.transform.localPosition = Vector3.one;
        l.GetComponent<CalvoniaButton>().onClick.AddListener(LeftClick);
        li.SetValue(Localizer.GetText(Localizer.GetCharacterTitleKey(lida.characterSkin.characterKey + "." + lida.characterSkin.skinKey)), "Buy now", SingletonBehaviour<PurchaseManager>.Instance.GetPriceForProductId(productIDLeft));
        li.SetImage(lida.image);

        ////
        // Right
        ////

        GameObject r = InstanceOf(right);
        CharacterBundleFrameItem ri = r.GetComponent<CharacterBundleFrameItem>();

        productIDRight = characterList.GetProductIDForCharacterSkin(right);
        CharacterInAppData rida = characterList.GetCharacterInappData(right);
        r.transform.SetParent(spawnRoot);
        r.transform.localScale = Vector3.one;
        r.transform.localPosition = Vector3.one;
        r.GetComponent<CalvoniaButton>().onClick.AddListener(RightClick);


        CharacterBundleData bundleData = characterList.GetCharacterBundleData(right);
        List<CharacterSkinItem> skins = new List<CharacterSkinItem>();

        // Sum of the individual prices of the right bundle's skins, shown beside the bundle's own
        // price; it stays 0 when there is no bundle data. Example: skins priced 1.99 and 2.99 give
        // 4.98, formatted with the right product's currency code.
        decimal decimalPrice = 0.0m;

        // Find currency
        var currencyRegion = SingletonBehaviour<PurchaseManager>.Instance.GetCurrencyCodeForProductId(productIDRight);

        if (bundleData != null) {
            foreach (CharacterSkinItem skin in bundleData.bundleSkins) {
                skins.Add(skin);

                var productIDS = characterList.GetProductIDForCharacterSkin(skin);

                decimalPrice += SingletonBehaviour<PurchaseManager>.Instance.GetDecimalPriceForProductId(productIDS);
            }
        }

        // The right tile's title comes from the character's default title key, not from the skin.
        CharacterData cdata = characters.CharacterDataForKey(right.characterKey);
        ri.SetValue(Localizer.GetText(Localizer.GetCharacterTitleKey(cdata.key + ".default")), DecimalExtensions.FormatCurrency(decimalPrice, currencyRegion), SingletonBehaviour<PurchaseManager>.Instance.GetPriceForProductId(productIDRight));
        ri.SetImage(rida.image);
        ri.LoadCharacters(cdata, skins);
       
    }

    public void LeftClick() {
        Debug.Log("LEFT CLICK " + productIDLeft);
        TryBuy(productIDLeft);
    }

    public void RightClick() {
        Debug.Log("RIGHT CLICK " + productIDRight);
        TryBuy(productIDRight);
    }

    /// <summary>
    /// A skin key of "bundle" selects the bundle prefab; any other key selects the single-item
    /// prefab.
    /// </summary>
    private GameObject InstanceOf(CharacterSkinItem key) {
        if(key.skinKey.Equals("bundle")) {
            return Instantiate(bundleObject);
        }

        return Instantiate(singleObject);
    }

    public void TryBuy(string productID) {
        // Closes through the base class, so the declined-trial analytics in this class's
        // DidPressBack is not sent for a purchase attempt.
        base.DidPressBack();
        SingletonBehaviour<PurchaseManager>.Instance.Purchase(productID);
    }

    public override void DidPressBack()
	{
        // Leaving without buying reports a declined trial for the left item's character key.
        RMAnalyticsHelper.OnTrialPurchaseDeclined(characterKey);
		base.DidPressBack();
	}
}
