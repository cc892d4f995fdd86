/*
 * Drives the loading screen and the logo. ShowPromise and HidePromise start coroutines that fire
 * animator triggers and wait for flags set by OnLoadingShowAnimationEnd and
 * OnLoadingHideAnimationEnd. Each coroutine then resolves a uPromise deferred. Quick transitions
 * and hiding the logo are driven by events from the shared EventManager, registered in Start and
 * removed in OnDestroy. The remaining public methods set texts or trigger logo animations
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Lanretor.Events;
using Lanretor;
using Spine.Unity;

public class LoadingSceneRoot : MonoBehaviour
{
    private const int TOOLTIP_COUNT = 13;
    private const string TOOLTIP_ID = "loading.tooltip.{0}";

    [SerializeField] private Animator loadingAnimator;
    [SerializeField] private Animator logoAnimator;
    [SerializeField] private GameObject bgOverlay;
    [SerializeField] SkeletonGraphic daldedorLogo;
    [SerializeField] private Text loadingLog;
    [SerializeField] private Text loadingTooltip;
    [SerializeField] private Text playFabID;
    [SerializeField] private Text gameVersion;

    /// <summary>
    /// These flags are set by the animation-end callbacks. Each coroutine resets its flag before
    /// firing its trigger, so a true left over from an earlier run cannot end the wait early.
    /// </summary>
    private bool doneHidingFlag = false;
    private bool showAnimationFlag = false;

    private void Start()
    {
        Lanretor.Util.SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.QuickLoadShow>(ShowQuickTransition);
        Lanretor.Util.SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.QuickLoadHide>(HideQuickTransition);
        Lanretor.Util.SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.HideLogo>(HideDaldedorLogo);

        Assertion.AssertNotNull(bgOverlay, "LoadingSceneRoot::bgOverlay");
        Assertion.AssertNotNull(daldedorLogo, "DaldedorAnimatedLogo_SkeletonGraphic");
        Assertion.AssertNotNull(loadingLog, "LoadingSceneRoot::loadingLog Text");
        Assertion.AssertNotNull(loadingTooltip, "LoadingSceneRoot::loadingTooltip Text");

        // Of the texts, only the tooltip stays active here; ShowLoadingScreen turns the overlay
        // and info texts back on.
        bgOverlay.SetActive(false);
        loadingLog.gameObject.SetActive(false);
        playFabID.gameObject.SetActive(false);
        gameVersion.gameObject.SetActive(false);
        daldedorLogo.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Instance is checked for null here, unlike in Start, so removing the listeners is skipped
        // when no manager is available.
        EventManager eventManager = Lanretor.Util.SingletonBehaviour<EventManager>.Instance;
        if (eventManager != null)
        {
            eventManager.RemoveListener<UniversalEvents.QuickLoadShow>(ShowQuickTransition);
            eventManager.RemoveListener<UniversalEvents.QuickLoadHide>(HideQuickTransition);
            eventManager.RemoveListener<UniversalEvents.HideLogo>(HideDaldedorLogo);
        }
    }


    //////////
    /// Progression pathway
    /////////
    public uPromise.Promise ShowPromise()
    {
        uPromise.Deferred deferred = new uPromise.Deferred();
        StartCoroutine(ShowLoadingScreen(deferred));
        return deferred.Promise;
    }

    /// <summary>
    /// The promise resolves only after OnLoadingShowAnimationEnd sets the flag; until then the
    /// coroutine yields every frame and the promise stays pending.
    /// </summary>
    private IEnumerator ShowLoadingScreen(uPromise.Deferred deferred)
    {
        LoadRandomTooltip();
        showAnimationFlag = false;
        bgOverlay.SetActive(true);
        loadingAnimator.SetTrigger("Show");
        while (!showAnimationFlag)
        {
            yield return null;
        }
        loadingLog.gameObject.SetActive(true);
        playFabID.gameObject.SetActive(true);
        gameVersion.gameObject.SetActive(true);
        deferred.Resolve();
    }

    public uPromise.Promise HidePromise()
    {
        uPromise.Deferred deferred = new uPromise.Deferred();
        StartCoroutine(HideLoadingScreen(deferred));
        return deferred.Promise;
    }

    private IEnumerator HideLoadingScreen(uPromise.Deferred deferred)
    {
        doneHidingFlag = false;
        // Only the log is hidden right away. The PlayFab ID and version stay visible until the
        // hide animation ends and HideLoadingText runs.
        loadingLog.gameObject.SetActive(false);
        loadingAnimator.SetTrigger("Hide");
        while (!doneHidingFlag)
        {
            yield return null;
        }
        HideLoadingText();
        deferred.Resolve();
    }

    public void ShowQuickTransition(UniversalEvents.QuickLoadShow source)
    {
        loadingAnimator.SetTrigger("QuickShow");
    }

    public void HideQuickTransition(UniversalEvents.QuickLoadHide source)
    {
        loadingAnimator.SetTrigger("QuickHide");
    }

    /// <summary>
    /// This ends the wait in ShowLoadingScreen on its next frame.
    /// </summary>
    public void OnLoadingShowAnimationEnd()
    {
        showAnimationFlag = true;
    }

    public void OnLoadingHideAnimationEnd()
    {
        doneHidingFlag = true;
    }

    public void HideLoadingText()
    {
        loadingLog.gameObject.SetActive(false);
        playFabID.gameObject.SetActive(false);
        gameVersion.gameObject.SetActive(false);
    }

    public void ShowDaldedorLogo()
    {
        logoAnimator.SetTrigger("Show");
    }

    public void HideDaldedorLogo(UniversalEvents.HideLogo source)
    {
        logoAnimator.SetTrigger("Hide");
    }

    public void MoveUpLogo()
    {
        logoAnimator.SetTrigger("MoveUp");
    }

    public void PlayLogoShow()
    {
        // Spine track 0 plays spawn once, then idle is queued to loop after it with no delay.
        daldedorLogo.AnimationState.SetAnimation(0, "spawn", false);
        daldedorLogo.AnimationState.AddAnimation(0, "idle", true, 0);
    }

    public void PlayLogoHide()
    {
        daldedorLogo.AnimationState.SetAnimation(0, "death", false);
    }

    public void SetLog(string log)
    {
        loadingLog.text = log;
    }

    public void SetPlayFabID(string value)
    {
        playFabID.text = value;
    }

    public void SetGameVersion(string value)
    {
        gameVersion.text = value;
    }

    void LoadRandomTooltip()
    {
        // Random.Range with int bounds excludes the upper value, so TOOLTIP_COUNT + 1 picks 1 to
        // 13 inclusive, for example loading.tooltip.7.
        loadingTooltip.text = Localizer.GetText(string.Format(TOOLTIP_ID, Random.Range(1, TOOLTIP_COUNT + 1)));
    }
}
