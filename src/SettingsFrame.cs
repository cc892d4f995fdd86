/*
 * Runs the settings screen: a language dropdown, audio toggles, save and reset actions, credits,
 * and a Facebook login button. Start subscribes to the Facebook login, logout and error events,
 * and OnDestroy unsubscribes them. Each handler shows the button again and sets its label; login
 * and logout also log analytics and ask for a game scene reload. Leaving plays the Animator's Exit
 * trigger and runs the base back action a quarter second later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using NorriZo;
using Common.Audio;
using System.Collections.Generic;
using Extension;
using Lanretor.Util;
using Lanretor.Social;
using Lanretor.Events;
using Lanretor.Ads;
using Lanretor.Recycler;
using Lanretor.PlayFab;

public class SettingsFrame : ScalingFrame {
#pragma warning disable

    [SerializeField] private Dropdown languageDropdown;
    [SerializeField] private Text playFabText;
    [SerializeField] private Text gameVersionText;

    /// <summary>
    /// The dropdown options are built from this array, so an option index maps straight to an entry
    /// here.
    /// </summary>
    private string[] languages = new string[] {"English"};
    private string languageSelected;
    private int languageIndexSelected;

    public Button facebookButton;
    public Text facebookButtonText;

    private Animator _animator;

#pragma warning restore

    private void Start(){
        SingletonBehaviour<EventManager>.Instance.AddListener<FBLoggedIn>(FBLoggedIn);
        SingletonBehaviour<EventManager>.Instance.AddListener<FBLoggedOut>(FBLoggedOut);
        SingletonBehaviour<EventManager>.Instance.AddListener<FBLoggedInError>(FBLoggedInError);
        // The label shows the opposite action: logout when already logged in, login otherwise.
        if(SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn){
            facebookButtonText.text = Localizer.GetText("social.fb.logout");
        }else{
            facebookButtonText.text = Localizer.GetText("social.fb.login");
        }

        List<Dropdown.OptionData> items = new List<Dropdown.OptionData>();
        for (int i = 0; i < languages.Length; i++) {
            items.Add (new Dropdown.OptionData (languages[i]));
        }
        languageDropdown.options = items;
        SetLanguageShown();

        gameVersionText.text = Localizer.GetFormattedText("loading.version", GameDataManager.Instance.RawGameVersion);
        playFabText.text = SingletonBehaviour<PlayFabManager>.Instance.PlayFabId;

        _animator = GetComponent<Animator>();
    }

    private void SetLanguageShown() {
        languageDropdown.value = languageIndexSelected;
    }

    public void ToggleDropDown() {
        languageDropdown.Show ();
    }

    public override void DidPressBack() {
        _animator.SetTrigger("Exit");
        // Invoke finds BaseBack by its name, so renaming that method breaks the delayed close; the
        // base close runs 0.25 s after the Exit trigger is set.
        Invoke("BaseBack", 0.25f);
    }

    public override void DidPressAndroidBack() {
        // Only the focused frame handles the hardware back, running the base handler and then the
        // animated close.
        if(isFocused){
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    /// <summary>
    /// Wraps base.DidPressBack so Invoke can call it by name after the delay.
    /// </summary>
    private void BaseBack()
    {
        base.DidPressBack();
    }

    public void LanguageSelectionChanged(int index) {
        // The index comes from the dropdown, which has one option per languages entry, so it stays
        // in range.
        languageSelected = languages[index];
        languageIndexSelected = index;
        SetLanguageShown();
    }

	public void ResetData() {
        RMFrameManager.Instance.ShowResetDataModal();
	}

	public void SaveData() {
		SingletonBehaviour<PlayerDataManager>.Instance.Save();
	}

    public void ToggleBGM (bool isOn)
	{
        AudioManager.Instance.PlaySFX (AudioId.ButtonClick);
		AudioManager.Instance.ToggleBGM (isOn);
	}

    public void ToggleSFX (bool isOn)
	{
        AudioManager.Instance.PlaySFX (AudioId.ButtonClick);
		AudioManager.Instance.ToggleSFX (isOn);
	}

    public void OnDestroy(){
        EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
        // The null check lets teardown finish when no event manager instance is returned.
        if(eventManager != null){
            eventManager.RemoveListener<FBLoggedIn>(FBLoggedIn);
            eventManager.RemoveListener<FBLoggedOut>(FBLoggedOut);
            eventManager.RemoveListener<FBLoggedInError>(FBLoggedInError);
        }
    }

    public void FBLoggedIn(FBLoggedIn evt){
        facebookButton.gameObject.SetActive(true);
        facebookButtonText.text = Localizer.GetText("social.fb.logout");
        RMAnalyticsHelper.OnSocialLoginConnected("FB", SocialLoginLocation.Settings, 0);
        // Requests a scene reload with autoPlay off and game services reset, the same request as
        // on logout.
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.ReloadGameScene{autoPlay = false, resetGameServices = true});
    }

    public void FBLoggedOut(FBLoggedOut evt){
        facebookButton.gameObject.SetActive(true);
        facebookButtonText.text = Localizer.GetText("social.fb.login");
        RMAnalyticsHelper.OnSocialLoginDisconnected("FB", SocialLoginLocation.Settings);
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.ReloadGameScene{autoPlay = false, resetGameServices = true});
    }
    
    public void FBLoggedInError(FBLoggedInError evt){
        // The message depends on connectivity: offline players get the internet prompt, others the
        // Facebook connection prompt; either way the button comes back as login.
        if(!SingletonBehaviour<PlayFabSyncManager>.Instance.IsOnline()){
            RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.internet.connection"), Localizer.GetText("button.ok"), null);
        }else{
            RMFrameManager.Instance.ShowBasicModal(Localizer.GetText("prompts.fb.connection"), Localizer.GetText("button.ok"), null);
        }
        facebookButton.gameObject.SetActive(true);
        facebookButtonText.text = Localizer.GetText("social.fb.login");
    }

    public void DidPressFacebook(){
        if(SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn){
            SingletonBehaviour<RMFBManager>.Instance.LogoutFB();
        }else{
            // The button is hidden during login and shown again by the logged-in or error handler.
            facebookButton.gameObject.SetActive(false);
            SingletonBehaviour<RMFBManager>.Instance.LoginFB();
        }
    }

    public void DidPressCredits()
    {
        RMFrameManager.Instance.ShowCredits();
    }
}
