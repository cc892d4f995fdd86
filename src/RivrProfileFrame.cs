/*
 * Shows one character's Rivr profile, chosen by characterKey, which must hold a key present in the
 * saved Rivr data before the frame gains focus. Refresh reads the saved follower count and post
 * list, builds an intro or image row for each post, and themes the page by the character's upgrade
 * level T. Each frame UpdateBoostPanel switches the follower panel between its boosted and
 * unboosted looks. It also counts down the boost, which lasts one day from the last watched ad.
 * The play, upgrade and boost buttons behave differently while the game is in its post-screenshot
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NorriZo;

/// <summary>
/// Serializable so the two panel looks can be set in the Inspector. SetFollowersPanelTheme applies
/// every field at once.
/// </summary>
[System.Serializable]
public class FollowersPanelTheme
{
	public Sprite followersPanelSprite;
	public Color followersCountColor;
	public Color followersLabelColor;
	public Sprite boostButtonSprite;
	public Color boostTextOutlineColor;
}

public class RivrProfileFrame : ScalingFrame
{
	public GameObject rivrProfileItemPrefab, rivrProfileIntroPrefab;
	public Transform container;
	public Text title, followersCount, followersLabel;
	public Outline titleOutline;
	public Image portraitImage;
	public GameObject coinImage;
	public Image backgroundImage, titleBanner, landingImage;
	public ThemeList themeList;
	public Animator animator;

	// Rivr Followers Panel
	public Image followersPanelBg;
	public Button boostButton;
	public Text boostText;
	public Outline boostTextOutline;
	public FollowersPanelTheme unboostedTheme;
	public FollowersPanelTheme boostedTheme;

	/// <summary>
	/// Cached by Refresh and UpdateTheme. DidPressBoost reads its follower count.
	/// </summary>
	RivrData rivrData;
	public string characterKey = "default";
	
	public ImageHighlighter boostButtonHighlighter;
	public ImageHighlighter upgradesButtonHighlighter;

	/// <summary>
	/// Starts in the unboosted look. UpdateBoostPanel switches to the boosted look on the first
	/// frame if the boost is active.
	/// </summary>
	private void Start()
	{
		SetToNotBoosted();
	}

	protected override void Update()
    {
		base.Update();
		UpdateBoostPanel();
	}

	public override void DidPressAndroidBack()
	{
		if (isFocused)
		{
			base.DidPressAndroidBack();
			DidPressBack();
		}
	}

	public override void DidFocus()
    {
		base.DidFocus();
		// Old post rows are destroyed here before Refresh adds new ones, since Refresh itself does
		// not clear the container.
		container.ClearAllChildrenImmediate();
		Refresh();
    }

    public void Refresh()
    {
        rivrData = PlayerDataManager.Instance.SaveData.RivrDic[characterKey];
        Characters.CharacterData data = GameDataManager.Instance.CharacterList.CharacterDataForKey(characterKey);
        string name = Localizer.GetText(Localizer.GetCharacterTitleKey(data.key + ".default"));
        title.text = name;
        portraitImage.sprite = data.portrait;
        followersCount.text = "" + rivrData.F.ToString("n0");
        List<RivrPost> list = PlayerDataManager.Instance.SaveData.LocalSettings.GetRivrPostListForKey(characterKey);
		RivrPost[] arr = new RivrPost[list.Count];
		list.CopyTo(arr);

        // Index 0 goes to the last post in the saved list. With three posts, arr[2] gets 0 and
        // arr[0] gets 2.
        int index = 0;
		// Posts are added from last to first
		for (int i = arr.Length; i > 0; i--)
        {
			RivrPost post = arr[i-1];
			GameObject go;
			if (post.isIntro)
            {
				go = Instantiate(rivrProfileIntroPrefab, container);
			}
			else
            {
				go = Instantiate(rivrProfileItemPrefab, container);
			}
			RivrProfileItem item = go.GetComponent<RivrProfileItem>();
            // The name and theme are set before the post because the intro row formats its caption
            // with characterName and commenterColor.
            item.SetCharacterName(name, data.portrait);
            item.SetTheme(rivrData);
            item.SetRivrPost(post, index++);
        }
        UpdateTheme();
        DidLoadFrameDelayed();
		UpdateIPhoneXUI();
		RefreshUpgradesButtonHighlight();
	}

	private void RefreshUpgradesButtonHighlight()
    {
		if (upgradesButtonHighlighter == null)
			return;

		int affordableUpgradesForCharacter = RivrDataManager.Instance.GetAffordableUpgrades(characterKey);
		
		if (affordableUpgradesForCharacter > 0)
			upgradesButtonHighlighter.EnableHighlights();
		else
			upgradesButtonHighlighter.DisableHighlights();
	}

	private void SetFollowersPanelTheme(FollowersPanelTheme theme)
    {
		followersPanelBg.sprite = theme.followersPanelSprite;
		followersCount.color = theme.followersCountColor;
        followersLabel.color = theme.followersLabelColor;
		boostButton.image.sprite = theme.boostButtonSprite;
		boostTextOutline.effectColor = theme.boostTextOutlineColor;
	}

	/// <summary>
	/// Does nothing when the character is not boosted, which leaves whatever SetToNotBoosted last
	/// applied.
	/// </summary>
	private void UpdateBoostPanel()
    {
		if (PlayerDataManager.Instance.IsCharacterBoosted(characterKey))
		{
			SetFollowersPanelTheme(boostedTheme);
			followersLabel.text = Localizer.GetText("rivr.profile.followers.boosted");
			boostButton.interactable = false;

			// Seconds left until one day after the last watched ad. An ad watched 23 hours ago
			// leaves 3600, shown as 01:00:00.
			int timeLeft = (int)(PlayerDataManager.Instance.GetLastWatchedAdDateForKey(characterKey).AddDays(1) - DateTime.Now).TotalSeconds;

            // Once the day has passed, the panel goes back to the unboosted look and the boost
            // label replaces the countdown.
            if (timeLeft <= 0)
            {
				timeLeft = 0;
				SetToNotBoosted();
			}
            else
            {
				string hours = Mathf.Floor(timeLeft / 3600).ToString("00");
				string minutes = ((timeLeft % 3600) / 60).ToString("00");
				string seconds = ((timeLeft % 3600) % 60).ToString("00");

				if (int.Parse(hours) > 0)
				{
					boostText.text = hours + ":" + minutes + ":" + seconds;
				}
				else
				{
					boostText.text = minutes + ":" + seconds;
				}

				if(boostButtonHighlighter != null)
					boostButtonHighlighter.DisableHighlights();
			}
		}
	}

    /// <summary>
    /// Restores the unboosted panel, enables the boost button and turns its highlight on.
    /// </summary>
    private void SetToNotBoosted()
    {
		SetFollowersPanelTheme(unboostedTheme);
		followersLabel.text = Localizer.GetText("rivr.profile.followers.normal");
		boostButton.interactable = true;
		boostText.text = Localizer.GetText("rivr.profile.boost");

		if (boostButtonHighlighter != null)
			boostButtonHighlighter.EnableHighlights();
	}

	/// <summary>
	/// The theme follows upgrade level T. Without a background sprite, the background image is made
	/// fully transparent.
	/// </summary>
	private void UpdateTheme()
    {
		rivrData = PlayerDataManager.Instance.SaveData.RivrDic[characterKey];
		ThemeData data = themeList.GetThemeForLevel(rivrData.U.T);

		if (data.backgroundSprite != null)
		{
			backgroundImage.color = Color.white;
			backgroundImage.sprite = data.backgroundSprite;
		}
		else
		{
			backgroundImage.color = new Color(1f, 1f, 1f, 0f);
		}

		title.color = data.characterNameColor;
		titleOutline.effectColor = data.characterNameStrokeColor;
		titleBanner.sprite = data.bannerSprite;
		landingImage.sprite = data.landingSprite;
	}

	public void DidPressPlay()
    {
		// Outside the post-screenshot state this selects the character, resets the game and
		// reloads the character. The cast requires GameManager.Instance to be a ChaserGameManager,
		// or it throws InvalidCastException.
		if(GameManager.Instance.PostScreenshot)
        {
			// close post, resume game
			GameManager.Instance.ResumeAfterScreenshot();
        }
		else
        {
			PlayerDataManager.Instance.SetSelectedCharacterKey(characterKey);
			GameManager.Instance.ResetGame();
			RMAnalyticsHelper.OnCharacterSelected(characterKey, CharacterOrSkinSelectLocation.RivrSelection);
			ChaserGameManager chaserGameManager = (ChaserGameManager)GameManager.Instance;
			chaserGameManager.ReloadCharacter();
			RMFrameManager.Instance.HideAll(true);
			GameManager.Instance.PlayIntro();
		}
	}

	public void DidPressRivrUpgrade()
    {
		// While the post-screenshot flow is active, an informational modal replaces the upgrade
		// screen.
		if (!GameManager.Instance.PostScreenshot)
        {
			RMFrameManager.Instance.ShowRivrUpgrade(characterKey);
		}
		else
        {
			RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.boostgameplay"), "Ok");
		}
	}

	public void DidPressBoost()
    {
		// While the post-screenshot flow is active, an informational modal replaces the boost ad
		// offer.
		if(!GameManager.Instance.PostScreenshot)
        {
			RMFrameManager.Instance.ShowWatchAdFollowers(characterKey, rivrData.F);
		}
        else
        {
			RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.upgradegameplay"), "Ok");
		}
	}

}
