/*
 * Base row for Rivr profile posts. It sets the localized caption, applies the colours of the theme
 * for the character's upgrade level, and stores the name and portrait that subclasses use. Refresh
 * calls SetCharacterName, then SetTheme, then SetRivrPost.
 */
using UnityEngine;
using UnityEngine.UI;

public class RivrProfileItem : MonoBehaviour
{
	[SerializeField]
	protected Text message;
	[SerializeField]
	protected Image image;
	[SerializeField]
	protected Image commentsContainer;
	[SerializeField]
	protected ThemeData themeData;
	[SerializeField]
	protected ThemeList themeList;
	protected Sprite sprite;
	protected string commenterColor;
	protected string commentColor;
	protected string characterName = string.Empty;

	public virtual void SetRivrPost(RivrPost rivrPost, int index)
	{
		message.text = Localizer.GetText("rivr.captions." + rivrPost.msg);
	}

	public virtual void SetTheme(RivrData rivrData)
	{
		themeData = themeList.GetThemeForLevel(rivrData.U.T);

		commentsContainer.color = themeData.commentBackgroundColor;
		message.color = themeData.pictureCaptionColor;
		// ToHtmlStringRGBA yields eight hex digits with no hash, which subclasses place inside
		// rich-text colour tags.
		commenterColor = ColorUtility.ToHtmlStringRGBA(themeData.commentNameColor);
		commentColor = ColorUtility.ToHtmlStringRGBA(themeData.commentMessageColor);
	}

	public virtual void SetImage(Sprite sprite)
	{
		this.image.sprite = sprite;
	}

	public void SetCharacterName(string characterName, Sprite sprite)
	{
		this.characterName = characterName;
		this.sprite = sprite;
	}
}
