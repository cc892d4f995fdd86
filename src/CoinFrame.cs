/*
 * Shows the player's coin balance and animates increases to it. Resource-update events arrive
 * through RefreshCoinsEvent, wait their delay, then reach RefreshCoins. RefreshCoins picks one of
 * three paths: a post-game count-up while GameManager still holds coinsToAdd, a short count-up of
 * an extra amount passed with the event, or an immediate write of the saved coin total. The
 * isCounting flag and the two stored coroutine handles are shared state: they keep a second count
 * from starting over a running one and let a later refresh cut a count short. A lock event and the
 * panel methods control the add-coin button and whether pressing the coins opens the shop.
 */
using System.Collections;
using System.Collections.Generic;
using NorriZo;
using Lanretor.Events;
using Lanretor.UI;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Util;
using Stats;

public class CoinFrame : Frame
{
    /// <summary>
    /// coinText only ever receives the formatted saved total, while coinText2 is also rewritten on
    /// every frame of the count-up animations.
    /// </summary>
    public UnityEngine.UI.Text coinText;
    public UnityEngine.UI.Text coinText2;

    /// <summary>
    /// These running "+N" labels are used only by AnimateCoins, which shows additionalCoinText2
    /// when isOnLeft is true and additionalCoinText when it is false.
    /// </summary>
    public UnityEngine.UI.Text additionalCoinText;
    public UnityEngine.UI.Text additionalCoinText2;

    public GameObject leftPanel, rightPanel;

    /// <summary>
    /// Stays true for the whole length of any count-up; RefreshCoins reads it to choose between
    /// starting a count and cutting one short.
    /// </summary>
    bool isCounting = false;
    public bool isOnLeft = true;

    public Image coinImage;

    public GameObject addCoinButton;

    [SerializeField]
    private GameObject coinsToAddPanel;

    private Animator coinsToAddAnimator;

    [SerializeField]
    private Text coinsToAddText;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Image doubleCoinImage;

    [SerializeField]
    private ParticleSystem shineFX;

    /// <summary>
    /// The CoinFrameLock event sets this flag, and DidPressCoins opens the shop only while it is
    /// true.
    /// </summary>
    bool canOpenInapp = true;

    /// <summary>
    /// RefreshCoins uses these handles to stop a running count. Each coroutine sets its own handle
    /// back to null when it finishes normally.
    /// </summary>
    private Coroutine postGameRoutine;
    private Coroutine animateCoinsRoutine;

    private void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so a disabled frame receives no
        // resource or lock events.
        SingletonBehaviour<EventManager>.Instance.AddListener<UpdateResourceEvent>(RefreshCoinsEvent);
        SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.ActivateBoolEvent>(LockObjectEvent);

        // The animators are looked up only when not already set, and are kept across later
        // enables.
        if (coinsToAddAnimator == null)
        {
            coinsToAddAnimator = coinsToAddPanel.GetComponent<Animator>();
        }

        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }

    private void OnDisable()
    {
        // Listener removal is skipped when no EventManager instance is returned.
        EventManager eventManager = SingletonBehaviour<EventManager>.Instance;

        if (eventManager != null)
        {
            eventManager.RemoveListener<UpdateResourceEvent>(RefreshCoinsEvent);
            eventManager.RemoveListener<UniversalEvents.ActivateBoolEvent>(LockObjectEvent);
        }
    }

    public void DoPostGameAnimation(int p_coinsToAdd)
    {
        // Only the latest handle is kept; RefreshCoins checks isCounting first, so it does not
        // start a second post-game count over a running one.
        postGameRoutine = StartCoroutine(postGameAnimationCoroutine(p_coinsToAdd));
    }

    /// <summary>
    /// Pops a panel with the pending amount and doubles that amount when the coin multiplier is
    /// owned. Over one second of frame time it then raises coinText2 from the pre-run balance by
    /// that amount while the panel counts down to zero. At the end it clears
    /// GameManager.coinsToAdd, which keeps the next RefreshCoins from starting the count again.
    /// </summary>
    private IEnumerator postGameAnimationCoroutine(int p_coinsToAdd)
    {
        isCounting = true;

        int coinsToAdd = p_coinsToAdd;
        // The count starts from the balance recorded before the run, not from the saved total, so
        // the display shows the gain being added on.
        int currentCoins = SingletonBehaviour<GameManager>.Instance.coinsBeforeRun;

        coinsToAddText.text = coinsToAdd.ToString();
        coinText2.text = currentCoins.ToString();
        coinsToAddPanel.SetActive(true);
        coinsToAddAnimator.SetTrigger("Pop");

        // The one-second pause lets the Pop animation play before the multiplier check and the
        // count.
        yield return new WaitForSeconds(1f);

        if (SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought())
        {
            shineFX.Play();
            doubleCoinImage.gameObject.SetActive(true);

            // The doubled amount is only displayed and counted here; this method does not change
            // the saved coin total.
            coinsToAdd *= 2;
            coinsToAddText.text = coinsToAdd.ToString();

            yield return new WaitForSeconds(0.5f);
            
        }

        _animator.SetTrigger("Gain");

        float coinInterval = 0.25f / coinsToAdd;
        float coinDuration = 1f;
        float coinProgress = 0f;
        float initialCoins = currentCoins;
        float coinsRemaining = coinsToAdd;

        // Progress advances by frame time and is capped at 1, so the loop ends after about one
        // second however uneven the frames are. Example: adding 200 to 1,000 at progress 0.5 shows
        // 1,100 in coinText2 and 100 in coinsToAddText.
        while (coinProgress < coinDuration)
        {
            coinProgress += Time.deltaTime;
            if(coinProgress > 1f)
            {
                coinProgress = 1f;
            }

            // The int cast truncates, so intermediate values round down, and at progress 1 the
            // text shows the exact sum.
            currentCoins = (int)(initialCoins + (coinsToAdd * (coinProgress / coinDuration)));
            coinText2.text = currentCoins.ToString();

            coinsRemaining = (int)(coinsToAdd - ((coinProgress / coinDuration) * coinsToAdd));
            coinsToAddText.text = coinsRemaining.ToString();

            yield return new WaitForEndOfFrame();
        }

        _animator.SetTrigger("StopGain");
        // The pending amount is cleared before the exit animation. A refresh during the remaining
        // wait therefore falls to the last branch of RefreshCoins and writes the saved total
        // instead of restarting the count.
        SingletonBehaviour<GameManager>.Instance.coinsToAdd = 0;
        coinsToAddAnimator.SetTrigger("PopExit");
        // Waits for the PopExit animation before the panel is hidden.
        yield return new WaitForSeconds(0.45f);

        coinsToAddPanel.SetActive(false);

        isCounting = false;
        postGameRoutine = null;

        yield return null;
    }

    /// <summary>
    /// Runs the same one-second count-up as the post-game routine but without the panel or the
    /// multiplier: coinText2 rises from GameManager.coinsBeforeGain by the given amount. Example:
    /// adding 50 to 300 shows 325 halfway and 350 at the end.
    /// </summary>
    private IEnumerator animateCoinsCoroutine(int p_coinsToAdd)
    {
        isCounting = true;

        int coinsToAdd = p_coinsToAdd;
        int currentCoins = SingletonBehaviour<GameManager>.Instance.coinsBeforeGain;

        coinText2.text = currentCoins.ToString();

        _animator.SetTrigger("Gain");

        float coinInterval = 0.0001f / coinsToAdd;
        float coinDuration = 1f;
        float coinProgress = 0f;
        float initialCoins = currentCoins;

        while (coinProgress < coinDuration)
        {
            coinProgress += Time.deltaTime;
            if (coinProgress > 1f)
            {
                coinProgress = 1f;
            }

            currentCoins = (int)(initialCoins + (coinsToAdd * (coinProgress / coinDuration)));
            coinText2.text = currentCoins.ToString();

            yield return new WaitForEndOfFrame();
        }

        _animator.SetTrigger("StopGain");

        isCounting = false;
        animateCoinsRoutine = null;
        yield return null;
    }


    /// <summary>
    /// Only events keyed CoinFrameLock are handled, and one flag turns both the shop-opening tap
    /// and the add-coin button on or off together.
    /// </summary>
    private void LockObjectEvent(UniversalEvents.ActivateBoolEvent objEvent)
    {
        if (objEvent.ObjectKey == "CoinFrameLock")
        {
            canOpenInapp = objEvent.IsActive;
            addCoinButton.SetActive(objEvent.IsActive);
        }
    }

    void Start ()
    {
		// This first refresh can already start the post-game count if GameManager holds pending
		// coins.
		RefreshCoins ();
	}

    public void ShowLeftPanel()
    {
        isOnLeft = true;
        leftPanel.SetActive(true);
        rightPanel.SetActive(false);

    }

    public void ShowRightPanel()
    {
        isOnLeft = false;
        leftPanel.SetActive(false);
        rightPanel.SetActive(true);

        // The add-coin button is hidden while RMFrameManager reports an inapp frame and shown
        // otherwise.
        if (RMFrameManager.Instance.FrameIDExists("inapp"))
        {
            addCoinButton.SetActive(false);
        }
        else
        {
            addCoinButton.SetActive(true);
        }
    }

    /// <summary>
    /// With pending post-game coins, this starts the post-game count when idle. If a count is
    /// already running, it instead stops any post-game count, clears the pending amount and writes
    /// the saved total. With no pending coins, a positive extra amount while idle starts the short
    /// count-up. Otherwise it stops any short count-up and writes the saved total with group
    /// separators, such as 12,345.
    /// </summary>
    public void RefreshCoins(double p_additionalCoins = 0)
    {
        if (SingletonBehaviour<GameManager>.Instance.coinsToAdd > 0)
        {
            if(isCounting == false)
            {
                DoPostGameAnimation(SingletonBehaviour<GameManager>.Instance.coinsToAdd);
            }
            else
            {
                // The running post-game count is stopped through its stored handle.
                if (postGameRoutine != null)
                {
                    StopCoroutine(postGameRoutine);
                    postGameRoutine = null;
                    _animator.SetTrigger("StopGain");
                    coinsToAddPanel.SetActive(false);
                    isCounting = false;
                }
                SingletonBehaviour<GameManager>.Instance.coinsToAdd = 0;
                // The balance is cast to int before formatting, so any fractional part is dropped.
                coinText.text = ((int)SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.Resources.Coins).ToString("n0");
                coinText2.text = ((int)SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.Resources.Coins).ToString("n0");
            }
        }
        else if (isCounting == false && p_additionalCoins > 0)
        {
            // The double amount is truncated to int for the count.
            animateCoinsRoutine = StartCoroutine(animateCoinsCoroutine((int)p_additionalCoins));          
        }
        else
        {
            // The running count is cut short because it rewrites coinText2 every frame and would
            // otherwise overwrite the total written below.
            if (animateCoinsRoutine != null)
            {
                StopCoroutine(animateCoinsRoutine);
                animateCoinsRoutine = null;
                _animator.SetTrigger("StopGain");
                isCounting = false;
            }
            coinText.text = ((int)SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.Resources.Coins).ToString("n0");
            coinText2.text = ((int)SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.Resources.Coins).ToString("n0");
        }
    }

    /// <summary>
    /// Each event starts its own delayed refresh, so several events in a row each call RefreshCoins
    /// once their own delay passes.
    /// </summary>
    public void RefreshCoinsEvent(UpdateResourceEvent updateEvent)
    {
        StartCoroutine(RefreshCoinsCoroutine(updateEvent.updateDelay, updateEvent.additionalResource));
    }

    IEnumerator RefreshCoinsCoroutine(float p_delay, double p_additionalCoins)
    {
        yield return new WaitForSeconds(p_delay);
        RefreshCoins(p_additionalCoins);
    }

    public void DidPressCoins()
    {
        // The shop opens only while unlocked and when the current frame is neither inapp nor
        // piggybank. The purchase location is set before the frame is shown.
        if(canOpenInapp && RMFrameManager.Instance.CurrentFrame.Identifier != "inapp" && RMFrameManager.Instance.CurrentFrame.Identifier != "piggybank") {
            GameDataManager.Instance.shopAccessLocation = ShopItemPurchaseLocation.Shop;
            RMFrameManager.Instance.ShowInAppFrame();
        }
	}

    /// <summary>
    /// Counts coinText2 up from startValue by increaseValue over one second while a +N label counts
    /// down. If the coin multiplier is owned, it pauses half a second and counts the same amount
    /// again on top. Example: with start 100 and increase 40, progress 0.25 shows 110 and +30, and
    /// the second pass climbs toward 180. It then resets GameManager's animation values and
    /// refreshes to the saved total.
    /// </summary>
    IEnumerator AnimateCoins(int startValue, int increaseValue)
    {
        isCounting = true;
        float totalDuration = 1f;
        float progress = 0;

        if (!isOnLeft)
        {
            additionalCoinText.gameObject.SetActive(true);
        }
        else
        {
            additionalCoinText2.gameObject.SetActive(true);
        }

        while(progress < totalDuration)
        {
            progress += Time.deltaTime;
            coinText2.text = ((int)(startValue + (increaseValue * (progress / totalDuration)))).ToString();
            additionalCoinText.text = "+" + Mathf.CeilToInt(increaseValue * ((totalDuration - progress) / totalDuration));
            additionalCoinText2.text = "+" + Mathf.CeilToInt(increaseValue * ((totalDuration - progress) / totalDuration));
            yield return null;
        }

        additionalCoinText.gameObject.SetActive(false);
        additionalCoinText2.gameObject.SetActive(false);

        if (SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought())
        {
            yield return new WaitForSeconds(.5f);
            progress = 0;

            if (!isOnLeft)
            {
                additionalCoinText.gameObject.SetActive(true);
            }
            else
            {
                additionalCoinText2.gameObject.SetActive(true);
            }

            while (progress < totalDuration)
            {
                progress += Time.deltaTime;
                coinText2.text = ((int)(startValue + increaseValue + (increaseValue * (progress / totalDuration)))).ToString();
                additionalCoinText.text = "+" + Mathf.CeilToInt(increaseValue * ((totalDuration - progress) / totalDuration));
                additionalCoinText2.text = "+" + Mathf.CeilToInt(increaseValue * ((totalDuration - progress) / totalDuration));
                yield return null;
            }

            additionalCoinText.gameObject.SetActive(false);
            additionalCoinText2.gameObject.SetActive(false);
        }

        isCounting = false;
        SingletonBehaviour<GameManager>.Instance.ResetCoinAnimationValues();
        RefreshCoins();
    }
    
}
