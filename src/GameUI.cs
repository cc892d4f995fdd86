/*
 * In-game HUD. It shows GameManager's running score every frame, the coin count whenever resources
 * change, and a charge bar. It reacts to GameManager streams (stunt-score pulses and the new-best
 * marker) through UniRx subscriptions tied to this object's lifetime. It also handles FlashEvent
 * and UpdateResourceEvent through EventManager, and relays countdown and pause actions to other
 * managers.
 */
using Common.Audio;
using Lanretor.Events;
using Lanretor.Util;
using NorriZo;
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class GameUI : MonoBehaviour
{

    public Text distance;
    public Text coins;

    public class FlashEvent : GameEvent
    {
        public FlashEvent() : base() { }
    }

    public ChargeBar chargeBar;
    public GameObject bestMarker;
    public GameObject coinsHud;
    public float timer;

    public Vector3 topUIPos;
    public Button pauseButton;
    public Text countdownText;

    public Animator animator;

    [SerializeField]
    private Animator scoreAnimator;
    [SerializeField]
    private Animator bestScoreAnimator;
    [SerializeField]
    private Animator scoreTextAnimator;

    public void OnEnable()
    {
        // The FlashEvent listener exists only while the HUD is enabled, because it is added here
        // and removed in OnDisable.
        SingletonBehaviour<EventManager>.Instance.AddListener<FlashEvent>(DidReceiveEvent);
    }

    public void OnDisable()
    {
        EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
        if (eventManager != null)
        {
            eventManager.RemoveListener<FlashEvent>(DidReceiveEvent);
        }
    }

    public void DidReceiveEvent(FlashEvent evt)
    {
        animator.SetTrigger("TriggerFlash");
    }

    public void SetInteractable(bool interactable)
    {
        pauseButton.interactable = interactable;
    }

    // Use this for initialization
    public void Start()
    {
        timer = 0;
        bestMarker.gameObject.SetActive(false);
        // AddTo(this) disposes the subscription when this GameObject is destroyed, so no manual
        // unsubscribe is needed.
        SingletonBehaviour<GameManager>.Instance.CurrentStuntScore.Subscribe(a =>
        {
            StuntScoreAdded(a);
        }).AddTo(this);

        SingletonBehaviour<GameManager>.Instance.DisplayNewBest.Subscribe(a =>
        {
            HighScoreUpdated(a);
        }).AddTo(this);

        distance.text = "0";
        animator.SetBool("IsShown", true);
        // This listener lives from Start until OnDestroy, unlike FlashEvent's, so coin updates
        // still arrive while the HUD is disabled.
        SingletonBehaviour<EventManager>.Instance.AddListener<UpdateResourceEvent>(ResourceUpdated);
    }

    void Update()
    {
        // The score is rewritten every frame rather than on change, so the label always follows
        // GameManager.CurrentScore.
        distance.text = SingletonBehaviour<GameManager>.Instance.CurrentScore.ToString();
    }

    public void OnDestroy()
    {
        EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
        if (eventManager != null)
        {
            eventManager.RemoveListener<UpdateResourceEvent>(ResourceUpdated);
        }
    }

    public void ResourceUpdated(UpdateResourceEvent evt)
    {
        SetCoins(SingletonBehaviour<GameManager>.Instance.CurrentCoins);
    }

    private void StuntScoreAdded(int stuntScore) {
        scoreAnimator.SetTrigger("Pulse");
        scoreTextAnimator.SetTrigger("Shake");
    }

    private void HighScoreUpdated(bool showHighScore) {
        bestMarker.gameObject.SetActive(showHighScore);
        bestScoreAnimator.SetTrigger("Pop");
    }

    /// <summary>
    /// Shows the coin HUD if it is hidden and resets timer to 0. The ShowCoins bool is set only
    /// when animate is true. The value uses default double formatting, so 1500 shows as "1500".
    /// </summary>
    public void SetCoins(double value, bool animate = true)
    {
        if (!coinsHud.activeSelf)
        {
            coinsHud.SetActive(true);
        }

        timer = 0;
        if(animate)
        {
            animator.SetBool ("ShowCoins", true);
        }
        coins.text = value.ToString();
    }

    public void SetCharge(float charge)
    {
        chargeBar.SetProgress(charge);
    }

    /// <summary>
    /// Broadcasts CountdownEvent, which CountdownCube listens for to start its animation.
    /// </summary>
    public void StartCountdown ()
    {
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new CountdownCube.CountdownEvent());
    }

    public void SetText(string text)
    {
        countdownText.text = text;
        AudioManager.Instance.PlaySFX(AudioId.CountdownTick);
    }

    public void DidCountdown()
    {
        SingletonBehaviour<GameManager>.Instance.DidCountdown();
        AudioManager.Instance.PlaySFX(AudioId.CountdownTick);
    }

    /// <summary>
    /// The pause frame opens only once the TUT_INITIAL tutorial key is recorded or the tutorial
    /// manager is in test mode; otherwise the press is ignored.
    /// </summary>
    public void DidPressPause()
    {
        bool isTestMode = SingletonBehaviour<Tutorial.TutorialManager>.Instance.testMode;
        bool didFinishInitialTutorial = SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded("TUT_INITIAL");
        bool canShowPauseScreen = didFinishInitialTutorial || isTestMode;
        if (canShowPauseScreen)
        {
            RMFrameManager.Instance.ShowPauseFrame();
            SingletonBehaviour<GameManager>.Instance.PauseGame(true);
        }
    }
}
