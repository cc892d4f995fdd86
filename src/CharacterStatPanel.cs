/*
 * Fills a stats panel for a character: the stunt powerup's sprite and localized name, the
 * character's localized name and portrait, and one recycled row for each stat. Rows from a
 * previous call are returned to the recycler before new ones are spawned and tracked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanretor.Recycler;
using Characters;

public class CharacterStatPanel : MonoBehaviour 
{
	[SerializeField]
	private GameObject statsRoot = null;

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

	private void Awake()
	{
		statItems = new List<GameObject>();
	}

	public void ShowStats(CharacterData data)
	{
		var powerupData = powerupList.DefinitionForPowerup(data.powerup);
		_powerupImage.sprite = powerupData.sprite;
		// SetNativeSize resizes the image to the powerup sprite's own pixel size.
		_powerupImage.SetNativeSize();
		_powerupName.text = Localizer.GetText(powerupData.powerupTextKey);
		_characterName.text = Localizer.GetText(Localizer.GetCharacterTitleKey(data.key));
		_thumbnail.sprite = data.portrait;
		var stats = data.CharacterStats();
		// Rows from a previous call are returned first; new rows are tracked in statItems so
		// they can be returned to the recycler.
		HideStatsBase();
		foreach(var stat in stats)
		{
			GameObject go = ObjectRecycler.Instance.Spawn("characterstatitem");
			go.transform.SetParent(itemRoot);
			go.transform.localScale = Vector3.one;

			Vector3 newPos = go.transform.localPosition;
			// z is zeroed after parenting so the row lies in the panel's plane.
			newPos.z = 0;
			go.transform.localPosition = newPos;

			statItems.Add(go);

			CharacterStatItem statItem = go.GetComponent<CharacterStatItem>();
			var rawStatType = stat.statType;
			// Each row gets its display mode and localized title from the stats list by stat type,
			// along with its integer value.
			var statMode = statsList.ModeForStatType(rawStatType);
			statItem.SetType(statMode);
			var localKey = statsList.TitleKeyForType(rawStatType);

			string newTitle = Localizer.GetText(localKey);
			statItem.SetStat(newTitle, stat.intValue);
		}
	}

	private void HideStatsBase()
	{
		foreach(var item in statItems)
		{
			// Every tracked row must carry a Recyclable component. The list is then emptied so
			// that each row is returned only once.
			item.GetComponent<Recyclable>().Return();
		}
		statItems.Clear();
	}

}
