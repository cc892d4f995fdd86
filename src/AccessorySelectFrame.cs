/*
 * Lists one character's shop skins in a scroller, sorted by rarity, and updates the price,
 * counter, description and buy, play and equip buttons for the item at the centre.
 * LoadCharacterData must run before LoadData, because sorting, cell creation and the purchase
 * checks all read loadedData and skins. LoadData copies the skins into data, sorts them, and adds
 * a null entry at each end, so the real skins sit at indices 1 to Count-2. Centering an item makes
 * it selectedData and refreshes the UI. Purchases go through PurchaseManager, and Play saves the
 * centered skin as the equipped accessory.
 */
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Lanretor;
using Lanretor.Monetization;
using Lanretor.Util;
using NorriZo;
using UniversalEvents;
using UnityEngine;
using UnityEngine.UI;

public class AccessorySelectFrame : RMScrollableFrame<Characters.CharacterSkin>
{
    [SerializeField]
    private GameValues defaultValues;

    [SerializeField]
    private Button _equipButton;

    public Text descriptionText;
    public Text priceText;
    public Text countText;
    public Text disclaimerText;
    public string currentEquipped;

    private Characters.CharacterData loadedData;
    private List<Characters.CharacterSkin> skins;

    public Image backgroundImage;

    #region Basic Implementation

    /// <summary>
    /// A finished in-app purchase may have unlocked the centered skin, so its buy and play buttons
    /// and its lock state are refreshed.
    /// </summary>
    protected override void DidCompleteInapp(DidPurchaseInapp inapp)
    {
        UpdateButtonStatus(scrollCentered as AccessorySelectItem);
    }

    public void LoadCharacterData(Characters.CharacterData data)
    {
        loadedData = data;
        skins = data.ShopSkins();
        // Remembered so JumpToSelected can scroll to the skin the player already has on.
        currentEquipped = SingletonBehaviour<PlayerDataManager>.Instance.GetEquippedAccessoryForCharacterKey(data.key);
    }


    protected override void Start()
    {
        base.Start();
    }

    public override void DidPressAndroidBack()
    {
        if (isFocused)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    protected override void LoadData()
    {
        base.LoadData();
        // Rebuilt from scratch on every load, so earlier entries and null padding never pile up.
        data = new SmallList<Characters.CharacterSkin>();
        foreach (Characters.CharacterSkin skin in skins)
        {
            data.Add(skin);
        }

        // Sorting happens before the nulls are added, so the comparisons only ever see real skins.
        InsertionSort();

        // The null entries at both ends shift every real skin up by one index. UpdateCountText and
        // JumpToSelected both count on this.
        data.Insert(null, 0);
        data.Add(null);
        scroller.ReloadData();
    }


    /// <summary>
    /// Sorts data in place by ascending rarity, and the "default" skin counts as Common. Skins of
    /// equal rarity, other than the default skin, are ordered by the first character of their
    /// localized title. An element moves left by swapping until neither rule puts it before its
    /// neighbour.
    /// </summary>
    public void InsertionSort()
    {
        //insertion sort
        for (var i = 0; i < data.Count; i++)
        {
            var j = i;
            var insertionDone = false;
            while (j > 0 && !insertionDone)
            {
                var elementToInsert = data[j];
                var previousElement = data[j - 1];
                var elementRarity = elementToInsert.rarity;
                var previousElementRarity = previousElement.rarity;
                var keyOne = loadedData.key + "." + elementToInsert.skinKey;
                var keyTwo = loadedData.key + "." + previousElement.skinKey;
                // Only the first character of each localized title is compared, so two titles
                // starting with the same letter keep their relative order.
                var nameStartOne = Localizer.GetText(Localizer.GetCharacterTitleKey(keyOne))[0];
                var nameStartTwo = Localizer.GetText(Localizer.GetCharacterTitleKey(keyTwo))[0];
                if (elementToInsert.skinKey == "default")
                {
                    elementRarity = Characters.CharacterRarity.Common;
                }

                if (previousElement.skinKey == "default")
                {
                    previousElementRarity = Characters.CharacterRarity.Common;
                }

                // The rarity enum is compared by its underlying value, so lower values end up
                // nearer the front.
                if (elementRarity < previousElementRarity)
                {
                    var storeElement = elementToInsert;
                    data[j] = previousElement;
                    data[j - 1] = storeElement;
                    j--;
                }
                else if (elementRarity == previousElementRarity && nameStartOne < nameStartTwo &&
                         elementToInsert.skinKey != "default" && previousElement.skinKey != "default")
                {
                    var storeElement = elementToInsert;
                    data[j] = previousElement;
                    data[j - 1] = storeElement;
                    j--;
                }
                else
                {
                    insertionDone = true;
                }
            }
        }
    }

    protected override void SelectItem(ScrollableItem item)
    {
        base.SelectItem(item);

        var selected = item as RMScrollableItem<Characters.CharacterSkin>;
        // Text and price use selectedData, which is set by the base selection and by SetCentered,
        // rather than the cast item.
        SetTextData(selectedData);
        UpdateButtonPrice(selectedData);

        UpdateButtonStatus(selected as AccessorySelectItem);
        UpdateCountText(selected.GetData());
    }

    private void UpdateButtonPrice(Characters.CharacterSkin skin)
    {
        // The product ID is built from the character data and skin key. A null price from the
        // store falls through to the configured default for the rarity.
        var price = SingletonBehaviour<PurchaseManager>.Instance
            .GetPriceForProductId(loadedData.GetProductID(skin.skinKey));
        if (price != null)
        {
            priceText.text = price;
        }
        else
        {
            priceText.text = defaultValues.GetPriceString(selectedData.rarity).Price;
        }

        //if no localized price is set for this, ask the default price setup instead
    }

    public void UpdateCountText(Characters.CharacterSkin skin)
    {
        // The search compares by reference, and the index is left at 0 if the skin is not found.
        var dataIndex = 0;
        for (var i = 0; i < data.Count; i++)
        {
            if (skin == data[i])
            {
                dataIndex = i;
                break;
            }
        }

        // Two is taken off the total to drop the null padding. For example, with 3 skins data
        // holds 5 entries, and the second skin at index 2 shows "2/3".
        countText.text = (dataIndex) + "/" + (data.Count - 2);
    }

    protected override void JumpToSelected()
    {
        // Only the padded range 1..skins.Count is searched. There is no break, so if several
        // entries match, the last one wins.
        for (var i = 1; i < skins.Count + 1; i++)
        {
            if (currentEquipped == data[i].skinKey)
            {
                // The starting scroll position is (i + 1) / skins.Count. For example, with 4 skins
                // and the equipped skin at index 2 this gives 0.75.
                scroller.ReloadData((i + 1) / (float) (skins.Count));
                selectedIndex = i;
                scroller.JumpToDataIndex(selectedIndex, 0.5f, 0.5f, false,
                    EnhancedScroller.TweenType.easeOutCubic, 0.005f, SelectCurrentCell);
            }
        }
    }

    public void UpdateButtonStatus(AccessorySelectItem item)
    {
        if (item == null) return;
        var skin = item.GetData();
        var purchased = SingletonBehaviour<PlayerDataManager>.Instance.IsCharacterPurchased(loadedData.key);
        var skinPurchased = SingletonBehaviour<PlayerDataManager>.Instance.CharacterSkinUnlocked(loadedData.key, skin.skinKey);
        // The disclaimer shows while the character itself is not owned, but the default skin hides
        // it whatever the ownership.
        disclaimerText.gameObject.SetActive(!purchased);
        if (skin.skinKey == "default")
        {
            disclaimerText.gameObject.SetActive(false);
        }
        else
        {
            disclaimerText.text = Localizer.GetText("accessories.disclaimer.buyotherskin");
        }

        // Buy and play are mutually exclusive, based on whether this skin is unlocked. Equipping,
        // however, depends only on owning the character.
        buyButton.SetActive(!skinPurchased);
        playButton.SetActive(skinPurchased);
        _equipButton.interactable = purchased;
        item.UpdatePurchaseState();
    }

    protected override void SetSelectedItem(ScrollableItem item)
    {
        base.SetSelectedItem(item);
    }

    public void BuyCharacter()
    {
        if (selectedData == null)
            return;
        var purchased = SingletonBehaviour<PlayerDataManager>.Instance.IsCharacterPurchased(loadedData.key);
        var skinPurchased =
            SingletonBehaviour<PlayerDataManager>.Instance.CharacterSkinUnlocked(loadedData.key, selectedData.skinKey);
        // Buying a non-default skin for a character the player does not own first asks for
        // confirmation in a two-button modal. The purchase only goes ahead on "yes".
        if (!purchased && selectedData.skinKey != "default")
        {
            RMFrameManager.Instance.ShowTwoButtonFrame(Localizer.GetText("modal.title.mustbuycharacter"),
                Localizer.GetText("button.yes"), Localizer.GetText("button.no"),
                delegate(bool didConfirm)
                {
                    if (didConfirm) ActualPurchase();
                });
        }
        else
        {
            ActualPurchase();
        }
    }

    private void ActualPurchase()
    {
        var productId = loadedData.GetProductID(selectedData.skinKey);
        SingletonBehaviour<PurchaseManager>.Instance.Purchase(productId);
    }

    public override void DidPressBack()
    {
        ((ChaserGameManager) SingletonBehaviour<GameManager>.Instance).ReloadCharacter();
        base.DidPressBack();
    }

    public void DidPressPlay()
    {
        if (scrollCentered == null)
            return;
        // Uses the centered item rather than selectedData, so play equips whatever skin is in the
        // middle of the scroller.
        var charKey = loadedData.key;
        var equippedAccessoryKey = scrollCentered.GetData().skinKey;
        SingletonBehaviour<PlayerDataManager>.Instance.SetSelectedCharacterKey(charKey);
        // The character is selected and the skin equipped before the reload, so the reload picks
        // up the new choice.
        SingletonBehaviour<PlayerDataManager>.Instance.SetEquippedAccessoryForCharacterKey(charKey, equippedAccessoryKey);
        ((ChaserGameManager) SingletonBehaviour<GameManager>.Instance).ReloadCharacter();
        base.DidPressBack();
    }

    protected override ScrollableItem CreateScrollableItemForIndex(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The cast assumes the base prefab yields an AccessorySelectItem. The cell colour comes
        // from the raw rarity, without the Common override for the default skin that SetTextData
        // applies.
        var item = base.CreateScrollableItemForIndex(scroller, dataIndex, cellIndex) as AccessorySelectItem;
        item.SetCharacterSkin(loadedData, data[dataIndex]);
        var color = rarityList.DataForRarity(data[dataIndex].rarity);
        item.SetGradientColor(color.backgroundColor);
        item.SetInactiveColor(color.inactiveBackgroundColor);
        RecalculateModelSize(item);
        return item;
    }

    protected override void SetCentered(RMScrollableItem<Characters.CharacterSkin> item)
    {
        base.SetCentered(item);
        var skin = item.GetData();
        // Centering doubles as selection: whatever lands in the middle becomes selectedData, which
        // BuyCharacter then buys.
        selectedData = skin;
        UpdateButtonPrice(skin);
        UpdateButtonStatus(item as AccessorySelectItem);
        UpdateCountText(skin);
        var accessItem = item as AccessorySelectItem;
        // Being seen in the centre clears the skin's "new" flag and lowers the stored counters.
        accessItem.CheckNewStatus();
    }

    protected override void SetTextData(Characters.CharacterSkin data)
    {
        base.SetTextData(data);
        RarityData rarityData;
        // The default skin always uses Common styling, whatever rarity it has in data.
        if (data.skinKey == "default")
        {
            rarityData = rarityList.DataForRarity(Characters.CharacterRarity.Common);
        }
        else
        {
            rarityData = rarityList.DataForRarity(data.rarity);
        }

        SetPrettyTextFormat(rarityData);

        // The localization keys combine the character key and skin key, such as
        // "<character>.<skin>".
        var key = loadedData.key + "." + data.skinKey;
        nameText.text = Localizer.GetText(Localizer.GetCharacterTitleKey(key));
        descriptionText.text = Localizer.GetText(Localizer.GetCharacterDescriptionKey(key));
    }

    public void DidPressGachapon()
    {
        // The entry point is recorded before the gachapon frame opens, and the current frame is
        // minimized rather than closed.
        GameDataManager.Instance.gachaAccessLocation = GachaponPurchaseLocation.CharacterSelection;
        RMFrameManager.Instance.MinimizeCurrent(true);
        RMFrameManager.Instance.ShowGachaponFrame();
    }

    #endregion
}
