/*
 * Runs a tabbed screen with three views (achievements, leaderboards and stats), where the
 * leaderboard view has friends and global sub-tabs and a Facebook login/logout button. Tab
 * handlers toggle the views and swap sprites, label colours and outline colours. The leaderboard
 * handlers rebuild rows from the lists already held by LeaderboardManager, and fall back to the
 * achievements tab with a modal when PlayFabSyncManager reports offline. Achievement rows are
 * rebuilt from StatManager on every focus and after each claim, which rows report back through
 * IAchievementSource. Facebook events registered in Start and removed in OnDestroy keep the button
 * in step and reload the game scene on login or logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Stats;
using Lanretor.Social;
using Lanretor.PlayFab;
using PlayFab.ClientModels;
using DG.Tweening;
using NorriZo;
using Characters;

public class AchievementsFrame : ScalingFrame, ILeaderboardSource, IAchievementSource
{
    /// <summary>
    /// Sprites shared by every tab: the selected tab's top and bottom images get the active pair
    /// and all others get the inactive pair.
    /// </summary>
    public Sprite activeTop;
    public Sprite activeBottom;
    public Sprite inactiveTop;
    public Sprite inactiveBottom;

    /// <summary>
    /// Each tab is drawn from a top image, bottom image, label and outline. The achievements,
    /// leaderboards and stats groups form the main tab row, and the friends and global groups below
    /// form the leaderboard sub-tab row.
    /// </summary>
    public Image achievementsTop;
    public Image achievementsBottom;
    public Text achievementsText;
    public Outline achievementsOutline;

    public Image leaderTop;
    public Image leaderBottom;
    public Text leaderText;
    public Outline leaderOutline;

    public Image statsTop;
    public Image statsBottom;
    public Text statsText;
    public Outline statsOutline;

    public Image friendsTop;
    public Image friendsBottom;
    public Text friendsText;
    public Outline friendsOutline;

    public Image globalTop;
    public Image globalBottom;
    public Text globalText;
    public Outline globalOutline;

    [SerializeField] private GameObject achievementItemPrefab;
    [SerializeField] private Transform container;
    [SerializeField] private Transform leaderBoardContainer;
    /// <summary>
    /// Replaced with a new list on each RefreshAcheivementList; DidPressAddProgress walks it to
    /// redraw the live rows.
    /// </summary>
    private List<AchievementsItem> achievementList;

    [SerializeField] private Transform achievementsView;
    [SerializeField] private Transform leaderboardsView;
    [SerializeField] private Transform statsView;

    public GameObject facebookButton;
    public Text facebookButtonText;

    /// <summary>
    /// True after the friends list was last loaded and false after the global list;
    /// DidPressLeaderboards reads it to decide whether to set the Facebook button before switching
    /// views.
    /// </summary>
    private bool isShowingFriends = true;

    [SerializeField] private ScrollRectAnimate _scrollRectAnimate;

    [SerializeField] private GameObject leaderboardItemPrefab;
    [SerializeField] private CharacterList characterList;

	private Animator _animator;

    /// <summary>
    /// Subscribes to the three Facebook events so the button follows login state while the frame
    /// lives; the matching removals are in OnDestroy. When already logged in, the button is hidden
    /// and its label set to the logout text.
    /// </summary>
    void Start(){
		Lanretor.Util.SingletonBehaviour<Lanretor.Events.EventManager>.Instance.AddListener<FBLoggedIn>(FBLoggedIn);
		Lanretor.Util.SingletonBehaviour<Lanretor.Events.EventManager>.Instance.AddListener<FBLoggedOut>(FBLoggedOut);
		Lanretor.Util.SingletonBehaviour<Lanretor.Events.EventManager>.Instance.AddListener<FBLoggedInError>(FBLoggedInError);
        if(Lanretor.Util.SingletonBehaviour<Lanretor.Social.FacebookManager>.Instance.IsLoggedIn) {
            facebookButton.gameObject.SetActive(false);
            facebookButtonText.text = Localizer.GetText("social.fb.logout");
        }
        _animator = GetComponent<Animator>();
        _scrollRectAnimate.ScrollUpAnimate();
    }

    /// <summary>
    /// Android back only acts while this frame has focus, so a press meant for a frame above it
    /// does not also close this one.
    /// </summary>
    public override void DidPressAndroidBack() {
        if(isFocused) {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }
    public void OnDestroy() {
        // The manager is checked for null so that teardown without a live event manager does not
        // throw while unregistering.
        var eventManager = Lanretor.Util.SingletonBehaviour<Lanretor.Events.EventManager>.Instance;
        if (eventManager != null) {
            eventManager.RemoveListener<FBLoggedIn>(FBLoggedIn);
            eventManager.RemoveListener<FBLoggedOut>(FBLoggedOut);
            eventManager.RemoveListener<FBLoggedInError>(FBLoggedInError);
        }
    }

    /// <summary>
    /// Adds 5 to each achievement tally in StatManager, then redraws each existing row so the new
    /// progress shows without rebuilding the list. Achievements hidden by the prerequisite filter
    /// get no row and are not redrawn.
    /// </summary>
    public void DidPressAddProgress() {
        foreach(var tally in Lanretor.Util.SingletonBehaviour<StatManager>.Instance.AchievementTallies.Values) {
            tally.OnTrackerIncrement(5);
        }
        foreach(var child in achievementList) {
            child.SetUIValues();
        }
    }

    public override void DidPressBack(){
		// Plays the exit animation and defers the real close by 0.25 seconds. Invoke finds
		// BaseBack by its name, so renaming that method silently stops the frame from closing.
		_animator.SetTrigger("Exit");
		Invoke("BaseBack", 0.25f);
	}

	/// <summary>
	/// Gives Invoke a method on this class through which it can reach base.DidPressBack.
	/// </summary>
	private void BaseBack(){
		base.DidPressBack();
	}

    public override void DidFocus() {
        base.DidFocus();

		// The achievement list is rebuilt on every focus so progress or claims made elsewhere show
		// up.
		RefreshAcheivementList();
    }

    /// <summary>
    /// Hides the Facebook button, shows only the achievements view and paints this tab active and
    /// the other two inactive.
    /// </summary>
    public void DidPressAchievements() {
        facebookButton.gameObject.SetActive(false);
        facebookButtonText.text = Localizer.GetText("social.fb.logout");
        leaderboardsView.gameObject.SetActive(false);
        achievementsView.gameObject.SetActive(true);
        statsView.gameObject.SetActive(false);
        achievementsTop.sprite = activeTop;
        achievementsBottom.sprite = activeBottom;
        leaderTop.sprite = inactiveTop;
        leaderBottom.sprite = inactiveBottom;
        statsTop.sprite = inactiveTop;
        statsBottom.sprite = inactiveBottom;
        Color activeColor = new Color(1f, 1f, 1f);
        Color inactiveColor = new Color(35f/255f, 61f/255f, 80f/255f);
        achievementsText.color = activeColor;
        leaderText.color = inactiveColor;
        statsText.color = inactiveColor;
        Color activeOutlineColor = new Color(0f, 20f/255f, 118f/255f, 1);
        // Inactive outlines have alpha 0, so only the selected tab shows a visible outline.
        Color inactiveOutlineColor = new Color(35f/255f, 61f/255f, 80f/255f, 0);
        achievementsOutline.effectColor =  activeOutlineColor;
        leaderOutline.effectColor = inactiveOutlineColor;
        statsOutline.effectColor = inactiveOutlineColor;
    }

    /// <summary>
    /// The Facebook button is set here only when the friends list was the last one shown.
    /// DidPressFriends at the end sets it again in every case, refreshes the friends list and can
    /// switch back to the achievements tab when offline.
    /// </summary>
    public void DidPressLeaderboards() {  
        if(isShowingFriends) {
            if(Lanretor.Util.SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn) {
                facebookButton.gameObject.SetActive(false);
                facebookButtonText.text = Localizer.GetText("social.fb.logout");
            } else {
                facebookButton.gameObject.SetActive(true);
                facebookButtonText.text = Localizer.GetText("social.fb.login");
            }
        }
        
        leaderboardsView.gameObject.SetActive(true);
        achievementsView.gameObject.SetActive(false);
        statsView.gameObject.SetActive(false);
        achievementsTop.sprite = inactiveTop;
        achievementsBottom.sprite = inactiveBottom;
        leaderTop.sprite = activeTop;
        leaderBottom.sprite = activeBottom;
        statsTop.sprite = inactiveTop;
        statsBottom.sprite = inactiveBottom;
        Color activeColor = new Color(1f, 1f, 1f);
        Color inactiveColor = new Color(35f/255f, 61f/255f, 80f/255f);
        achievementsText.color = inactiveColor;
        leaderText.color = activeColor;
        statsText.color = inactiveColor;
        Color activeOutlineColor = new Color(0f, 20f/255f, 118f/255f, 1);
        Color inactiveOutlineColor = new Color(35f/255f, 61f/255f, 80f/255f, 0);
        achievementsOutline.effectColor = inactiveOutlineColor;
        leaderOutline.effectColor = activeOutlineColor;
        statsOutline.effectColor = inactiveOutlineColor;
        // Opening the leaderboards always lands on the friends sub-tab.
        DidPressFriends();
    }

    public void DidPressStats() {
        // Like the achievements tab, the stats tab hides the Facebook button regardless of login
        // state.
        facebookButton.gameObject.SetActive(false);
        facebookButtonText.text = Localizer.GetText("social.fb.logout");
        leaderboardsView.gameObject.SetActive(false);
        achievementsView.gameObject.SetActive(false);
        statsView.gameObject.SetActive(true);
        achievementsTop.sprite = inactiveTop;
        achievementsBottom.sprite = inactiveBottom;
        leaderTop.sprite = inactiveTop;
        leaderBottom.sprite = inactiveBottom;
        statsTop.sprite = activeTop;
        statsBottom.sprite = activeBottom;
        Color activeColor = new Color(1f, 1f, 1f);
        Color inactiveColor = new Color(35f/255f, 61f/255f, 80f/255f);
        achievementsText.color = inactiveColor;
        leaderText.color = inactiveColor;
        statsText.color = activeColor;
        Color activeOutlineColor = new Color(0f, 20f/255f, 118f/255f, 1);
        Color inactiveOutlineColor = new Color(35f/255f, 61f/255f, 80f/255f, 0);
        achievementsOutline.effectColor = inactiveOutlineColor;
        leaderOutline.effectColor = inactiveOutlineColor;
        statsOutline.effectColor = activeOutlineColor;
    }

    // Achievements
    #region

    public void DidClaimAchievement() {
        // Called by a row after its reward is claimed; the rebuild lets a claimed prerequisite
        // give way to the achievement that depends on it.
        RefreshAcheivementList();
    }

    /// <summary>
    /// Destroys the old rows, then shows every achievement except that, where an achievement's
    /// prerequisite exists, only one of the pair is kept: the dependent once the prerequisite is
    /// claimed, otherwise the prerequisite. Example: B requires A; with A unclaimed only A shows,
    /// and with A claimed only B shows. For a chain A, B, C with A claimed and B not, A and C are
    /// dropped and B remains.
    /// </summary>
    private void RefreshAcheivementList() {
        // Ensure empty
        foreach (Transform child in container.transform) {
            Destroy(child.gameObject);
        }

        achievementList = new List<AchievementsItem>();

        // Starts from every title and removes hidden ones. The loop below iterates the
        // dictionary's keys, not this copy, so removing from the copy during the loop is allowed.
        var visibleTitles = new List<String>(Lanretor.Util.SingletonBehaviour<StatManager>.Instance.Achievements.Keys);

        
        // Remove achievements that have prerequisite not yet claimed
        foreach (var title in Lanretor.Util.SingletonBehaviour<StatManager>.Instance.Achievements.Keys) {
            var prerequisite = Lanretor.Util.SingletonBehaviour<StatManager>.Instance.Achievements[title].Prerequisite;

            // A prerequisite missing from the dictionary puts no constraint on the title, which
            // then stays visible.
            if(Lanretor.Util.SingletonBehaviour<StatManager>.Instance.Achievements.ContainsKey(prerequisite)) {

                // Show only prereq if claimed
                if(Lanretor.Util.SingletonBehaviour<StatManager>.Instance.Achievements[prerequisite].RewardClaimed) {
                    if(visibleTitles.Contains(prerequisite)) {
                        visibleTitles.Remove(prerequisite);
                    }
                    
                }

                // Prereq is not claimed, show this instead
                else {
                    if(visibleTitles.Contains(title)) {
                        visibleTitles.Remove(title);
                    }
                }
            }
        }

        // Rows are created in the dictionary's key order.
        foreach (var title in visibleTitles) {
            CreateAchievementItemFrame(Lanretor.Util.SingletonBehaviour<StatManager>.Instance.Achievements[title]);
        }

    }

    /// <summary>
    /// Instantiates a row under the container, records it in achievementList and sets this frame as
    /// its delegate before Initialize draws it. A prefab without AchievementsItem is logged, and
    /// the instantiated object stays in the container without being tracked.
    /// </summary>
    private bool CreateAchievementItemFrame(Achievement achievement) {
        var go = Instantiate(achievementItemPrefab, container);
        var item = go.GetComponent<AchievementsItem>();
        if (item == null) {
            Debug.LogError("Failed to load AchievementsItem component", go);
            return false;
        }
        achievementList.Add(item);
        item.itemDelegate = this;
        item.Initialize(achievement);
        return false;
    }
    #endregion

    // Leaderboards
    #region




    private void RefreshLeaderboardList(bool friendsOnly = true) {
        // Clears the old rows and builds one per entry of the friends or global list already held
        // by LeaderboardManager; nothing is fetched here. The loading screen is shown and hidden
        // within this same call.
        RMFrameManager.Instance.ShowLoadingScreen();
        // Ensure empty
        foreach (Transform child in leaderBoardContainer.transform) {
            Destroy(child.gameObject);
        }

        if(friendsOnly) {
            isShowingFriends = true;
            foreach (var item in Lanretor.Util.SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListFriends) {
                // Positions become one-based ranks, so position 0 shows as rank 1.
                var itemObject = CreateLeaderboardItemFrame(item.PlayFabId, item.StatValue, item.Position + 1, isPlayfabId: true);
            }
        } else {
            isShowingFriends = false;
            foreach (var item in Lanretor.Util.SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListGlobal) {
                var itemObject = CreateLeaderboardItemFrame(item.PlayFabId, item.StatValue, item.Position + 1, isPlayfabId: true);
            }
        }
        RMFrameManager.Instance.HideLoadingScreen();
    }

    /// <summary>
    /// Builds one leaderboard row. For PlayFab ids the avatar is derived from the id, so the same
    /// player gets the same character on every rebuild. Otherwise the name and the optional
    /// Facebook score entry go to InitializeWithName.
    /// </summary>
    private LeaderboardItem CreateLeaderboardItemFrame(string name, int score, int rank, PlayFabFacebookScore entry = null, bool isPlayfabId = false) {
        var go = Instantiate(leaderboardItemPrefab, leaderBoardContainer);
        var item = go.GetComponent<LeaderboardItem>();
        if (item == null) {
            Debug.LogError("Failed to load LeaderboardItem component", go);
            return null;
        }
        item.itemDelegate = this;

        if (isPlayfabId) {
            // Sums the character codes of the first three characters of the id and takes that sum
            // modulo the number of characters. Example: an id starting with "ABC" gives 65+66+67 =
            // 198, and with 10 characters that is index 198 % 10 = 8. Ids shorter than three
            // characters keep a sum of 0 and get the first character.
            var playfabChars = name.ToCharArray();
            var charCodeSum = 0;
            if (playfabChars.Length >= 3) {
                for (int i = 0; i < 3; i++) {
                    charCodeSum = charCodeSum + (int)playfabChars[i];
                }
            }

            var allCharacters = characterList.GetAll();
            var characterChosen = allCharacters[charCodeSum % allCharacters.Length];

            item.InitializeWithPlayfabId(name, score, rank, characterChosen);
        } else {
            item.InitializeWithName(name, score, rank, entry);
        }

        return item;
    }

    /// <summary>
    /// Sets the Facebook button from the login state, then requires PlayFabSyncManager to be
    /// online. When offline it shows the connection modal and switches to the achievements tab,
    /// leaving the sub-tab visuals untouched. When online it rebuilds the friends list and marks
    /// the friends sub-tab active.
    /// </summary>
    public void DidPressFriends() {
        if(Lanretor.Util.SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn) {
            facebookButton.gameObject.SetActive(false);
            facebookButtonText.text = Localizer.GetText("social.fb.logout");
        } else {
            facebookButton.gameObject.SetActive(true);
            facebookButtonText.text = Localizer.GetText("social.fb.login");
        }

        if (!Lanretor.Util.SingletonBehaviour<PlayFabSyncManager>.Instance.IsOnline()) {
			RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.internet.connection"), "Ok");
            DidPressAchievements();
            return;
        }

        RefreshLeaderboardList();
        friendsTop.sprite = activeTop;
        friendsBottom.sprite = activeBottom;
        globalTop.sprite = inactiveTop;
        globalBottom.sprite = inactiveBottom;
        Color activeColor = new Color(1f, 1f, 1f);
        Color inactiveColor = new Color(35f/255f, 61f/255f, 80f/255f);
        friendsText.color = activeColor;
        globalText.color = inactiveColor;
        Color activeOutlineColor = new Color(0f, 20f/255f, 118f/255f, 1);
        Color inactiveOutlineColor = new Color(35f/255f, 61f/255f, 80f/255f, 0);
        friendsOutline.effectColor = activeOutlineColor;
        globalOutline.effectColor = inactiveOutlineColor;
    }

    /// <summary>
    /// Checks connectivity before touching the button, then hides the Facebook button whatever the
    /// login state, rebuilds the global list and marks this sub-tab active.
    /// </summary>
    public void DidPressGlobal() {
        if (!Lanretor.Util.SingletonBehaviour<PlayFabSyncManager>.Instance.IsOnline()) {
			RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.internet.connection"), "Ok");
            DidPressAchievements();
            return;
        }

        facebookButton.gameObject.SetActive(false);
        facebookButtonText.text = Localizer.GetText("social.fb.logout");
        RefreshLeaderboardList(false);
        friendsTop.sprite = inactiveTop;
        friendsBottom.sprite = inactiveBottom;
        globalTop.sprite = activeTop;
        globalBottom.sprite = activeBottom;
        Color activeColor = new Color(1f, 1f, 1f);
        Color inactiveColor = new Color(35f/255f, 61f/255f, 80f/255f);
        friendsText.color = inactiveColor;
        globalText.color = activeColor;
        Color activeOutlineColor = new Color(0f, 20f/255f, 118f/255f, 1);
        Color inactiveOutlineColor = new Color(35f/255f, 61f/255f, 80f/255f, 0);
        friendsOutline.effectColor = inactiveOutlineColor;
        globalOutline.effectColor = activeOutlineColor;
    }

    IEnumerator RefreshListDueToFBLogin(){
        yield return new WaitForSeconds(2); //wait for PlayFAb login
    }

    /// <summary>
    /// On Facebook login, hides the button, reports the connection to analytics with the
    /// leaderboards location, and requests a game scene reload with game services reset and no
    /// auto-play. The coroutine started here only waits 2 seconds.
    /// </summary>
    public void FBLoggedIn(FBLoggedIn evt) {
        facebookButton.gameObject.SetActive(false);
        facebookButtonText.text = Localizer.GetText("social.fb.logout");
        StartCoroutine(RefreshListDueToFBLogin());

        RMAnalyticsHelper.OnSocialLoginConnected("FB", SocialLoginLocation.Leaderboards, 0);

        Lanretor.Util.SingletonBehaviour<Lanretor.Events.EventManager>.Instance.TriggerEvent(new UniversalEvents.ReloadGameScene(){autoPlay = false, resetGameServices = true});
    }

    /// <summary>
    /// On logout, shows the login button again, reports the disconnect and requests the same scene
    /// reload as login does.
    /// </summary>
    public void FBLoggedOut(FBLoggedOut evt) {
        facebookButton.gameObject.SetActive(true);
        facebookButtonText.text = Localizer.GetText("social.fb.login");

        RMAnalyticsHelper.OnSocialLoginDisconnected("FB", SocialLoginLocation.Leaderboards);

        //Reload scene
        Lanretor.Util.SingletonBehaviour<Lanretor.Events.EventManager>.Instance.TriggerEvent(new UniversalEvents.ReloadGameScene(){autoPlay = false, resetGameServices = true});
    }

    /// <summary>
    /// A failed login restores the login button, then shows the internet modal when offline and the
    /// Facebook connection modal otherwise.
    /// </summary>
    public void FBLoggedInError(FBLoggedInError evt) {
        facebookButton.gameObject.SetActive(true);
        facebookButtonText.text = Localizer.GetText("social.fb.login");
        if (!Lanretor.Util.SingletonBehaviour<PlayFabSyncManager>.Instance.IsOnline()) {
			RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.internet.connection"), "Ok");
            return;
        }

        
    	RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.fb.connection"), "Ok");
    }

    /// <summary>
    /// Toggles the Facebook session through RMFBManager after an online check. The button is
    /// updated afterwards by the FBLoggedIn, FBLoggedOut or FBLoggedInError handlers, not here.
    /// </summary>
    public void DidPressFacebook() {
        if (!Lanretor.Util.SingletonBehaviour<PlayFabSyncManager>.Instance.IsOnline()) {
			RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.internet.connection"), "Ok");
            return;
        }

        if(Lanretor.Util.SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn) {
            Lanretor.Util.SingletonBehaviour<RMFBManager>.Instance.LogoutFB();
        } else {
            Lanretor.Util.SingletonBehaviour<RMFBManager>.Instance.LoginFB();
        }
    }


    /// <summary>
    /// Clicks on leaderboard rows arrive here and have no effect on this screen.
    /// </summary>
    public void DidClickLeaderboardItem(LeaderboardItem item) {
    }
    #endregion

}
