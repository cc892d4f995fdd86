/*
 * Fills the intro post row. It uses a fixed height of 300, a caption formatted with the coloured
 * character name and the post date as yyyy-MM-dd, and the character portrait as its image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RivrProfileIntroItem : RivrProfileItem
{
	public override void SetRivrPost(RivrPost rivrPost, int index)
	{
		base.SetRivrPost(rivrPost, index);
		Vector2 sizeDelta = GetComponent<RectTransform>().sizeDelta;
		sizeDelta.y = 300;
		GetComponent<RectTransform>().sizeDelta = sizeDelta;
		message.text = Localizer.GetFormattedText("rivr.captions." + rivrPost.msg, new string[] { "<color=#" + commenterColor + ">" + characterName + "</color>", rivrPost.GetDate().ToString("yyyy-MM-dd") });

		image.sprite = sprite;
	}

	public override void SetTheme(RivrData data)
	{
		base.SetTheme(data);
	}
}
