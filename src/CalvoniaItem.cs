using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a static registry, keyed by itemKey, of enabled items so they can be found from anywhere.
/// </summary>
public class CalvoniaItem : MonoBehaviour {
	public static Dictionary<string, CalvoniaItem> activeItemList = new Dictionary<string, CalvoniaItem>();

	public string itemKey;
	//auto register is set to true by default, meaning the itemKey needs to be set in editor.
	//or, you will need to call RegisterButton in OnEnable with your specified itemKey
	public bool autoRegister = true;

	protected virtual void OnEnable()
	{
		if(autoRegister)
			RegisterButton();
	}

	protected virtual void OnDisable()
	{
		// An empty or null key is never deregistered here.
		if(itemKey != null && itemKey.Length > 0) {
			DeregisterButton();
		}
	}

	public void RegisterButton()
	{
		RegisterButton(itemKey, this);
		FlushEmpty();
	}

	public void DeregisterButton()
	{
		if(ItemForKey(itemKey) == this)
			DeregisterButton(itemKey);
	}

	public static void FlushEmpty()
	{
	}

	public static void RegisterButton(string key, CalvoniaItem button)
	{
		// The first item registered under a key wins; later duplicates are ignored until that key
		// is removed.
		if(!activeItemList.ContainsKey(key)) {
			activeItemList.Add(key, button);
		}
	}

	public static void DeregisterButton(string key)
	{
		if(activeItemList.ContainsKey(key)) {
			activeItemList.Remove(key);
		}
	}

	public static CalvoniaItem ItemForKey(string key)
	{
		if(activeItemList.ContainsKey(key)) {
			return activeItemList[key];
		}
		return null;
	}
}
