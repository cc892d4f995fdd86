/*
 * A scaling frame that shows the powerup, name, portrait and per-stat rows for the character
 * passed to SetData. Rows are spawned from the recycler into itemRoot and tracked in statItems.
 * The frame is closed through the frame manager, and only while it has focus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanretor.Recycler;
using Characters;
using NorriZo;

public class CharacterStatsFrame : ScalingFrame 
{
	[SerializeField]
	private Transform itemRoot = null;

	private List<GameObject> statItems;
	
	[SerializeField]
	private Text _characterName = null;
	[SerializeField]
	private Image _thumbnail = null;
	[SerializeField]
	private Text _powerupName = null;
	[SerializeField]
	private Image _powerupImage = null;

	[SerializeField]
	private CharacterStatsDisplayList statsList = null;
	[SerializeField]
	private CharacterStuntPowerupList powerupList = null;

	protected override void Awake()
	{
		// statItems must exist before SetData adds rows to it.
		statItems = new List<GameObject>();
	}

	public void SetData(CharacterData data)
	{
		var powerupData = powerupList.DefinitionForPowerup(data.powerup);
		_powerupImage.sprite = powerupData.sprite;
		_powerupImage.SetNativeSize();
		_powerupName.text = Localizer.GetText(powerupData.powerupTextKey);
		// The title uses the character key plus ".default", matching the name shown in the picker.
		_characterName.text = Localizer.GetText(Localizer.GetCharacterTitleKey(data.key + ".default"));
		_thumbnail.sprite = data.portrait;
		var stats = data.CharacterStats();
		foreach(var stat in stats)
		{
			GameObject go = ObjectRecycler.Instance.Spawn("characterstatitem");
			go.transform.SetParent(itemRoot);
			go.transform.localScale = Vector3.one;

			Vector3 newPos = go.transform.localPosition;
			newPos.z = 0;
			go.transform.localPosition = newPos;

			// Every spawned row is kept in statItems alongside its place under itemRoot.
			statItems.Add(go);

			CharacterStatItem statItem = go.GetComponent<CharacterStatItem>();
			var rawStatType = stat.statType;
			var statMode = statsList.ModeForStatType(rawStatType);
			statItem.SetType(statMode);
			var localKey = statsList.TitleKeyForType(rawStatType);

			string newTitle = Localizer.GetText(localKey);
			statItem.SetStat(newTitle, stat.intValue);
		}

	}

	private void RecycleParts()
	{
	}

	public void HideStatsFrame()
	{
		// Hiding and Android back both act only while this frame is focused, so input is ignored
		// while another frame is on top.
		if(isFocused)
		{
			RecycleParts();
			RMFrameManager.Instance.HideCurrent(true);
		}
	}

	public override void DidPressAndroidBack ()
	{
		if(isFocused)
		{
			DidPressBack();
		}
	}

}
