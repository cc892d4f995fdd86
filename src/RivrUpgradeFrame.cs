/*
 * Builds one row per upgrade for a single character and turns each row's purchase callback into a
 * progress update for that character. Refresh reads the character's saved upgrade record and
 * portrait. It then instantiates an item for every entry in rivrUpgradeList and wires in its
 * button key, data, saved level, character key and this frame as delegate. When a row reports a
 * purchase, DidSelectItem advances the matching progress counter and re-evaluates every row's buy
 * highlight; DidFocus re-evaluates them too. Until Refresh has run, the item list is null and both
 * of those refreshes do nothing.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Lanretor.UI;
using Lanretor.Util;
using NorriZo;

public class RivrUpgradeFrame : ScalingFrame, IRivrUpgradeSelect
{
	#region Inspector Fields
	public RivrUpgradeList rivrUpgradeList;
	public GameObject rivrUpgradeItemPrefab;
	public Image portraitImage;
	public Transform container;
	#endregion
	
	#region Private Fields
	/// <summary>
	/// Must name a character that exists both in the save data's RivrDic and in the character list
	/// before Refresh is called, since both are looked up by this key.
	/// </summary>
	public string characterKey = "default";
	List<RivrUpgradeItem> _upgradeItems;
	#endregion

	#region MonoBehaviour	
	private void Start()
	{
		
	}
	#endregion

	public override void DidPressAndroidBack()
	{
		// Back is handled only while this frame has focus, so a back press while another frame is
		// on top is ignored here.
		if (isFocused)
		{
			base.DidPressAndroidBack();
			DidPressBack();
		}
	}

	#region Methods
	public void Refresh()
	{
		RivrData currentRivr = PlayerDataManager.Instance.SaveData.RivrDic[characterKey];
		
		Characters.CharacterData currentCharacter = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterKey);
		
		portraitImage.sprite = currentCharacter.portrait;
		
		// The list is reused across refreshes, so rows added by an earlier call are dropped from
		// it before new ones are added.
		if (_upgradeItems != null)
		{
			_upgradeItems.Clear();
		}
		else
		{
			_upgradeItems = new List<RivrUpgradeItem>();
		}
		
		foreach(RivrUpgradeData data in rivrUpgradeList.GetRivrUpgradeList())
		{
			GameObject newItemObj = GameObject.Instantiate(rivrUpgradeItemPrefab, container);
		
			RivrUpgradeItem newUpgradeItem = newItemObj.GetComponent<RivrUpgradeItem>();
			
			// RefreshAllUpgradeItems later matches rows against a purchased key through this same
			// button key.
			newUpgradeItem.buyButton.buttonKey = data.upgradeKey;
			newUpgradeItem.buyButton.RegisterButton();
			
			// SetData must come before SetLevel, because SetLevel reads the max level and the
			// level table from the stored upgrade data.
			newUpgradeItem.SetData(data);
			newUpgradeItem.SetLevel(currentRivr.U.GetUpgradesValueForKey(data.upgradeKey));
			newUpgradeItem.characterKey = characterKey;
			
			// DidPressBuy on the item calls back through this reference, so the frame must be set
			// as delegate before any buy.
			newUpgradeItem.itemDelegate = this;
			
			newUpgradeItem.RefreshForCurrentLevel();
			
			_upgradeItems.Add(newUpgradeItem);
		}
		
		DidLoadFrameDelayed();
	}
	#endregion

	#region IRivrUpgradeSelect Implementation
	public void DidSelectItem(string upgradeKey)
	{		
		// Each of the five known keys advances its own progress counter by one. Any other key
		// changes no progress but still refreshes the rows.
		if (upgradeKey == "thm")
		{
			RivrDataManager.Instance.AddThemeProgressForKey(characterKey, 1);
		}
		else if (upgradeKey == "cmr")
		{
			RivrDataManager.Instance.AddCameraProgressForKey(characterKey, 1);
		}
		else if (upgradeKey == "stk")
		{
			RivrDataManager.Instance.AddStickersProgressForKey(characterKey, 1);
		}
		else if (upgradeKey == "wrt")
		{
			RivrDataManager.Instance.AddWritersProgressForKey(characterKey, 1);
		}
		else if (upgradeKey == "act")
		{
			RivrDataManager.Instance.AddAccountProgressForKey(characterKey, 1);
		}
		RefreshAllUpgradeItems(upgradeKey);
	}	
	#endregion
	
	#region Private Section
	/// <summary>
	/// With an empty key (the DidFocus case), every row compares coins against its current level's
	/// price. With a key, the matching row is checked one level ahead, because DidPressBuy calls
	/// DidSelectItem before AnimateToLevel, so that row's currentLevel has not advanced yet.
	/// </summary>
	private void RefreshAllUpgradeItems(string purchasedKey = "")
	{
		if (_upgradeItems == null)
		{
			return;
		}
		
		foreach(RivrUpgradeItem itm in _upgradeItems)
		{
			if (!string.IsNullOrEmpty(purchasedKey) && itm.buyButton.buttonKey != purchasedKey)
			{
				// do not update the key that was purchased
				itm.RefreshForCurrentLevel();
				
				continue;
			}
			
			// update the remaining, usually the one purchased if there is one.
			itm.RefreshForNextLevel();
		}
	}
	#endregion

	#region ScalingFrame Implementation
	public override void DidFocus()
	{
		base.DidFocus();
		
		// Passing no key makes every row compare coins held with its current level's price.
		RefreshAllUpgradeItems();
	}
	#endregion
}
