/*
 * Simulates gacha rolls for testing. Each roll asks PlayerDataManager for a rarity, picks a
 * matching character or accessory from the serialized randomizer, records it as obtained and
 * tallies it by kind and rarity. Roll runs a batch and then redraws once: text shows the tallies,
 * text2 the current odds, text4 the odds from the previous redraw and text3 the last item rolled.
 * The V key shows or hides the root panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanretor;
using Characters;

public class GachaTester : MonoBehaviour
{
    public GameObject root;
    public Text text;
    public Text text2;
    public Text text3;
    public Text text4;
    
    [SerializeField]
    private RandomizedOddsList randomizer;

    /// <summary>
    /// Tallies per rarity, split between characters and skins; Reset sets them back to zero.
    /// </summary>
    private int characterCommon = 0;
    private int characterRare = 0;
    private int characterEpic = 0;
    private int characterLegendary = 0;

    private int skinCommon = 0;
    private int skinRare = 0;
    private int skinEpic = 0;
    private int skinLegendary = 0;

    List<string> charactersRolled = new List<string>();

    /// <summary>
    /// An amount of zero or less rolls nothing but still redraws.
    /// </summary>
    public void Roll(int amount)
    {
        while(amount > 0)
        {
            amount--;
            UnlockItem();
        }

        DrawText();
    }

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.V))
        {
            root.SetActive(!root.activeSelf);
        }
	}

	public void Reset()
    {
        characterCommon = characterRare = characterEpic = characterLegendary = 0;
        skinCommon = skinRare = skinEpic = skinLegendary = 0;

        charactersRolled = new List<string>();
    }

    private void DrawText()
    {
        // Right-aligned columns of width 6, 4 and 4; only the Common, Rare and Epic rows are
        // written.
        var rowFormat = "{0,6} {1,4} {2,4}\n";
        text.text = "Rolls:\n";

        text.text += string.Format(rowFormat, string.Empty, "char", "skin");
        text.text += string.Format(rowFormat, "Common", characterCommon, skinCommon);
        text.text += string.Format(rowFormat, "Rare", characterRare, skinRare);
        text.text += string.Format(rowFormat, "Epic", characterEpic, skinEpic);

        // The odds are read after the whole batch, so they include every UpdateOdds call it made.
        var odds = PlayerDataManager.Instance.GetOdds();

        // This copy is taken before text2 is rebuilt, so text4 keeps the previous odds table.
        text4.text = text2.text;
        
        text2.text = "GACHA ODDS:\n";

        text2.text += string.Format(rowFormat, string.Empty, "char", "skin");
        text2.text += string.Format(rowFormat, "Common", odds.CommonCharOdds, odds.CommonAccOdds);
        text2.text += string.Format(rowFormat, "Rare", odds.RareCharOdds, odds.RareAccOdds);
        text2.text += string.Format(rowFormat, "Epic", odds.EpicCharOdds, odds.EpicAccOdds);
    }

    private void UnlockItem()
    {
        var item_rarity = PlayerDataManager.Instance.GenerateGachaRarity();

        // The generated rarity decides whether the item is a character or an accessory and, after
        // conversion, its CharacterRarity.
        var isCharacter = CharacterData.IsCharacter(item_rarity);
        var charRarity = CharacterData.ConverRarity(item_rarity);
        PlayerDataManager.Instance.UpdateOdds(item_rarity);
        
        // Select the random item from the list of unlockables
        CharacterRarity rarity;
        CharacterSkinRarityItem item;
        bool isUnlocked;

        // Both branches use the converted rarity; they differ only in the list drawn from and the
        // PlayerDataManager call.
        if (isCharacter)
        {
            item = randomizer.GetRandomCharacter(charRarity);

            rarity = charRarity;
            isUnlocked = PlayerDataManager.Instance.SetcharacterGachaponed(item.characterKey, true, rarity);
        }
        else
        {
            item = randomizer.GetRandomAccessory(charRarity);

            rarity = charRarity;
            isUnlocked = 
                PlayerDataManager.Instance.SetAccessoryGachaponed(item.characterKey, item.skinKey, rarity);
        }

        if (isCharacter)
        {
            if (rarity == CharacterRarity.Common)
            {
                characterCommon++;
            }
            else if(rarity == CharacterRarity.Rare)
            {
                characterRare++;
            }
            else if(rarity == CharacterRarity.Epic)
            {
                characterEpic++;
            }
            else if(rarity == CharacterRarity.Legendary)
            {
                characterLegendary++;
            }
        }
        else
        {
            if(rarity == CharacterRarity.Common)
            {
                skinCommon++;
            }
            else if(rarity == CharacterRarity.Rare)
            {
                skinRare++;
            }
            else if(rarity == CharacterRarity.Epic)
            {
                skinEpic++;
            }
            else if(rarity == CharacterRarity.Legendary)
            {
                skinLegendary++;
            }
        }

        text3.text = "ROLLED: " + rarity.ToString() + " " + item.characterKey + "." + item.skinKey;
        // Each entry is the character key, a dot and the skin key, the same form shown in text3.
        charactersRolled.Add(item.characterKey + "." + item.skinKey);
    }
}
