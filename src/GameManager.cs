/*
 * Runs one play session: it turns touch drags into boat turns and taps into jumps or stunts,
 * tracks distance, coins and score, and steps through start, pause, screenshot, death, continue
 * offer and results using a state machine built in PrepareFsm. Public methods and event listeners
 * mostly just send named events to GameFsm. The entry and exit delegates of each state then set
 * the shared flags that the input handlers read (_ingame, _skip, _screenshot_controls), change the
 * time scale, switch camera controllers and show UI frames. Update and FixedUpdate forward to the
 * machine, so the distance and score methods run only while the InGame state is active. A run ends
 * in DoPostGame, which banks the run's coins and saves player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Audio;
using Common.Fsm;
using Bribedex.Mobile;
using Lanretor.Ads;
using Lanretor.Events;
using Lanretor.Input;
using NorriZo;
using Daldedor.MapGeneration;
using Tutorial;
using UnityEngine;
using UniRx;
using Lanretor.Util;
using UnityEngine.UI;
using Characters;
using Stats;

public class GameManager : SingletonBehaviour<GameManager> {

	/// <summary>
	/// The time that the aquatic logo playes at the beginning of the level. This is
	/// needed here to sync up other assets
	/// </summary>
	public float sloMoTime = 1f;

	/// <summary>
	/// Its rower root gives the z position used for distance, and its deathBody is watched to
	/// decide when a death animation has settled.
	/// </summary>
	public DragBoat boat;
	public Transform startPoint;
	public MapSliceManager mapSliceManager;

	public string currentCharacter = "default";
	public string currentStoreCharacter = "default";
	protected CharacterData currentCharacterData;
	protected CharacterStuntPowerupDefinition powerupDefinition;
	protected string currentSkinKey;

	private int _currentCoins;
	private int _currentPigCoins;
	/// <summary>
	/// Distance carried over from the run before a continue; ContinueGame sets it and Idle entry
	/// clears it.
	/// </summary>
	private float _currentDistanceOffset;
	private float _currentDistance;
	private int _currentBestScore;
	private int _currentScore;
	private ReactiveProperty<int> _currentStuntScore = new ReactiveProperty<int>(0);
	private ReactiveProperty<bool> _displayNewBest = new ReactiveProperty<bool>(false);

	public GameUI gameUI;
	public PostGameFrame postGameFrame;

	public AnimationCurve timeCurve;
	/// <summary>
	/// Unscaled time at which the Death state was entered.
	/// </summary>
	private float deathTime;

	public SmoothCamera2D cameraSmoother;
	public RotateCamera3D cameraRotater;

	public Transform boatPosition;
	public Transform fillPosition;
	public TrickBar trickBar;
	public Transform floorTransform;
	public Animator introAnimator;
	public Vector2 touchScale;
	public float belowZero;

	public ImageSaver saver;
	public Camera screenshotCamera;
	
	/// <summary>
	/// Points added per stunt. It is serialized, so the default of 50 can be overridden in the
	/// inspector.
	/// </summary>
	[SerializeField] private int STUNT_SCORE = 50;
	
	public int piggyCoinsBeforeGain;
	public int coinsBeforeGain;
	public int coinsBeforeRun;
	public int coinsToAdd;

	/// <summary>
	/// Saved best distance copied at ResetGame, so it still holds the old record after DoPostGame
	/// stores a new one.
	/// </summary>
	private float _previousBestScore;
	private InputManager _inputManager;
	private TapGestureRecognizer _tapGestureRecognizer;
	/// <summary>
	/// Splits the screen into left and right halves for TouchMoved's vertical-drag sign.
	/// </summary>
	private float _halfScreenWidth;
	private float _screenWidthInCentimeter;
	private float _centimetersForFullTurn;
	/// <summary>
	/// Starts at 0 and is only assigned through the protected DegreesPerCentimeter setter, so drags
	/// produce zero turn until that setter is used.
	/// </summary>
	private float _degreesPerCentimeter;
	private bool _ingame;
	private bool _screenshot_controls;
	/// <summary>
	/// Mirrors the PostScreenshot state: true between its entry and exit.
	/// </summary>
	private bool _post_screenshot;
	/// <summary>
	/// True only during the Death state; lets taps request a skip.
	/// </summary>
	private bool _skip;
	private bool _adContinue;
	/// <summary>
	/// True when the "TUT_INITIAL" tutorial key is not yet recorded; recomputed on each InGame
	/// entry, and it makes ProcessDeath skip the continue offer.
	/// </summary>
	private bool _firstPlay;
	/// <summary>
	/// Set by AnimateDeath partway through the death sequence; until then a tap during Death is
	/// ignored.
	/// </summary>
	private bool _stateSkipable;
	private static float DEFAULT_FULL_TURN_CENTIMETERS = 4.0f;

	private Fsm GameFsm;
	private const string STATE_RESET = "StateReset";
	private const string STATE_GAMESTART = "StateStart";
	private const string STATE_PAUSE = "StatePause";
	private const string STATE_COUNTDOWN = "StateCountDown";
	private const string STATE_START_SCREENSHOT = "StateStartScreenshot";
	private const string STATE_END_SCREENSHOT = "StateEndScreenshot";
	private const string STATE_ONDEATH = "StateOnDeath";
	private const string STATE_PROCESS_DEATH = "StateProcessDeath";
	private const string STATE_SHOWRESULT = "StateShowResult";
	private const string STATE_EXIT = "StateExit";
	private const string STATE_SKIP = "StateSkip";
	private const string STATE_SCREENSHOT_DEATH_SKIP = "StateScreenshotDeath";

	public int CurrentCoins
	{
		get { return _currentCoins; }
	}

	public float CurrentDistance
	{
		// UpdateDistance already adds the offset carried over from a continue.
		get { return _currentDistance; }
	}

	public int CurrentBestScore
	{
		get { return _currentBestScore; }
	}

	public int CurrentScore
	{
		get { return _currentScore; }
	}

	public ReactiveProperty<int> CurrentStuntScore
	{
		get { return _currentStuntScore; }
	}

	public ReactiveProperty<bool> DisplayNewBest
	{
		get { return _displayNewBest; }
	}

	public float PreviousBestScore
	{
		get { return _previousBestScore; }
	}

	protected float CentimetersForFullTurn
	{
		get { return _centimetersForFullTurn; }
	}

	protected float DegreesPerCentimeter
	{
		set { _degreesPerCentimeter = value; }
	}

	protected override void SingleAwake()
	{
		base.SingleAwake();

		// The machine must exist and be in Idle before any listener below can send it an event.
		PrepareFsm();

		EventManager.Instance.AddListener<UniversalEvents.MapReloadEvent>(OnMapReload);
		EventManager.Instance.AddListener<UniversalEvents.CharacterReloadEvent>(OnCharacterReload);
		EventManager.Instance.AddListener<UniversalEvents.BumpEvent>(OnCharacterBump);
		EventManager.Instance.AddListener<GameAddCurrentCoins>(AddCurrentCoins);
		EventManager.Instance.AddListener<GameAddPigCoins>(AddPigCoins);

		if (_inputManager == null)
		{
			_inputManager = InputManager.Instance;
		}
		
		// A screen 1080 pixels wide gives 540, the x position that divides left touches from right
		// touches.
		_halfScreenWidth = (float) Screen.width * 0.5f;
		_screenWidthInCentimeter = Screen.width / _inputManager.PixelsPerCentimeterX;
		_centimetersForFullTurn = DEFAULT_FULL_TURN_CENTIMETERS;

		// Touch observation is paired with StopObservingTouches in OnDestroy, and gesture
		// registration with RemoveGestureRecognizer.
		_inputManager.ObserveTouches();
		_inputManager.TouchMovedEvent += TouchMoved;

		if (_tapGestureRecognizer == null)
		{
			_tapGestureRecognizer = new TapGestureRecognizer();
			_tapGestureRecognizer.Recognized += RecognizedTapEvent;
		}
		// The recognizer is added only if the input manager does not already hold it, so it is not
		// registered twice.
		if (!_inputManager.HasGestureRecognizer(_tapGestureRecognizer))
		{
			_inputManager.AddGestureRecognizer(_tapGestureRecognizer);
		}
	}

	protected virtual void OnDestroy()
	{
		EventManager em = EventManager.Instance;
		// Listener removal is skipped when the event manager singleton is already gone.
		if (em != null) {
			em.RemoveListener<UniversalEvents.MapReloadEvent> (OnMapReload);
			em.RemoveListener<UniversalEvents.CharacterReloadEvent> (OnCharacterReload);
			em.RemoveListener<UniversalEvents.BumpEvent> (OnCharacterBump);
			em.RemoveListener<GameAddCurrentCoins> (AddCurrentCoins);
			em.RemoveListener<GameAddPigCoins> (AddPigCoins);
		}

		if (_tapGestureRecognizer != null)
		{
			_inputManager.RemoveGestureRecognizer(_tapGestureRecognizer);
			_tapGestureRecognizer.Recognized -= RecognizedTapEvent;
			_tapGestureRecognizer = null;
		}
		
		if (_inputManager != null)
		{
			_inputManager.StopObservingTouches();
			_inputManager.TouchMovedEvent -= TouchMoved;
		}

		_inputManager = null;
	}
	
	public void PauseGame(bool isPaused)
	{
		// Paused has no transition for STATE_COUNTDOWN's counterpart back to InGame; resuming goes
		// through Countdown, whose UI later calls DidCountdown.
		if (isPaused) {
			GameFsm.SendEvent (STATE_PAUSE);

		} else {
			GameFsm.SendEvent (STATE_COUNTDOWN);
		}
	}

	public void AddStuntScore()
	{
		// With the default of 50, three stunts raise the stunt score to 150, which UpdateScore
		// adds to distance.
		_currentStuntScore.Value += STUNT_SCORE;
	}
	
	public void DidCountdown()
	{
		// Sent when the countdown finishes; only Countdown and PostScreenshot move to InGame on
		// this event, and Idle does so as well.
		GameFsm.SendEvent (STATE_GAMESTART);
	}

	public virtual void ExitToMainMenu()
	{
		AudioManager.Instance.ToggleInGame( false );
		AudioManager.Instance.PlayTitleBGM( 1.0f );

		// Only Paused and PostGame define an Exit transition; Exit restores a time scale of 1
		// before the scene reload event is raised.
		GameFsm.SendEvent (STATE_EXIT);

		EventManager.Instance.TriggerEvent(new UniversalEvents.ReloadGameScene());
	}

	public virtual void EndGame()
	{
		// InGame, Paused and PostScreenshot go straight to Death on this event; Screenshot goes to
		// ScreenshotDeath first.
		GameFsm.SendEvent (STATE_ONDEATH);
	}

	public void TriggerScreenshotMode()
	{
		GameFsm.SendEvent (STATE_START_SCREENSHOT);
	}

	public void ResumeAfterScreenshot()
	{
		GameFsm.SendEvent (STATE_COUNTDOWN);
	}
    
	public void CollectCoin(int amount)
	{
		// Amounts of zero or below are ignored entirely: no sound, stats or UI refresh.
		if (amount > 0) {
			_currentCoins += amount;
			AudioManager.Instance.PlaySFX(AudioId.Coin1);
			// The pickup counters grow by one per call whatever the amount; a pickup worth 5 adds
			// 5 coins but counts as one pickup, while the stat trigger receives 5.
			GameDataManager.Instance.currentRunData.coinsPickedUp++;
			GameDataManager.Instance.currentRunData.areaCoinsPickedUp++;
			GameDataManager.Instance.currentRunData.sliceCoinsPickedUp++;

			StatManager.Instance.Trigger(StatTriggers.CollectCoin, amount);
			EventManager.Instance.TriggerEvent(new UpdateResourceEvent());
		}
	}

	private void AddCurrentCoins(GameAddCurrentCoins addEvent)
	{
		// Unlike CollectCoin, this adds the event's amount with no sound, run-data counters or
		// stat trigger.
		_currentCoins += addEvent.Coins;
	}

	private void AddPigCoins(GameAddPigCoins addEvent)
	{
		_currentPigCoins += addEvent.Coins;
	}

	protected virtual void OnCharacterBump(UniversalEvents.BumpEvent evt)
	{
		// A side bump gives a small camera shake and a bounce sound; any other bump type gives the
		// long shake with no sound.
		if( evt.type == UniversalEvents.BumpEvent.BumpType.SideBump )
		{
			cameraSmoother.MinorBump();
			AudioManager.Instance.PlaySFX( AudioId.Bounce );
		}
		else
		{
			cameraSmoother.LongBump();
		}
	}

	private void WatchAdSuccess( bool completed )
	{
		// A completed ad goes to results; an ad closed early shows the same "unavailable" modal as
		// a failure.
		if (completed) {
			GameFsm.SendEvent(STATE_SHOWRESULT);
		} else {
			WatchAdFail();
		}
	}

	private void WatchAdFail()
	{
		RMFrameManager.Instance.ShowBasicModal (Localizer.GetText ("ads.watch.unavailable"), Localizer.GetText ("button.ok"), "adfailed", string.Empty);
	}

	private void WatchAdFail( string errorMessage )
	{
		Debug.LogErrorFormat ("Failed running Ad: {0}", errorMessage);
		WatchAdFail ();
	}

	public void ShowResultsEvent()
	{
		GameFsm.SendEvent (STATE_SHOWRESULT);
	}


	protected virtual void OnMapReload( UniversalEvents.MapReloadEvent reloadEvent )
	{
	}
	
	protected virtual void OnCharacterReload( UniversalEvents.CharacterReloadEvent reloadEvent )
	{
	}


	protected virtual void Start()
	{
		ResetGame();
	}
	
	protected virtual void Update () {
		// The map slice manager gets the boat's z position before the state machine ticks, so map
		// slices follow the boat each frame.
		mapSliceManager.boatZPosition = boat.transform.position.z;

		GameFsm.Update ();
	}

	private void FixedUpdate()
	{
		GameFsm.FixedUpdate ();
	}

	private void UpdateDistance()
	{
		// The distance is the rower root's z minus the start point's z, plus any offset from a
		// continue: died at 300, continued, and now 40 units past the start gives 340.
		_currentDistance = boat.rower.root.position.z - startPoint.position.z + _currentDistanceOffset;
	}

	private void UpdateScore()
	{
		// With 120.7 distance, 100 stunt points and a ScoreScale of 2, this gives floor(441.4) =
		// 441.
		_currentScore = Mathf.FloorToInt((_currentDistance + _currentStuntScore.Value) * boat.ScoreScale);
		_currentBestScore = Mathf.Max(_currentBestScore, _currentScore);
		// The new-best flag is raised once per run when the score passes the saved best; a saved
		// best of 0 (no earlier record) never raises it.
		if (_currentScore > SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerStats.BestDistance && SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerStats.BestDistance != 0 && !_displayNewBest.Value)
		{
			_displayNewBest.Value = true;
		}
	}

	public virtual void UpdateChaseState()
	{
	}

	public virtual void SetTimeScale(float scale)
	{
		Time.timeScale = scale;
		// The physics step is scaled with time so physics keeps the same rate of steps per scaled
		// second; a scale of 0.2 gives a step of 0.004 seconds.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}

	public void TakeScreenshot( Rect screenshotRect, Action<string> takeCallback )
	{
		StartCoroutine (ScreenshotRoutine (screenshotRect, takeCallback));
	}

	private IEnumerator ScreenshotRoutine( Rect screenshotRect, Action<string> takeCallback )
	{
		AudioManager.Instance.PlaySFX(AudioId.CameraShutter);
		RMAnalyticsHelper.OnSnapshotTaken(boat.boatKey);		
		screenshotCamera.gameObject.SetActive (true);
		// This moves the machine from Screenshot to PostScreenshot before the image is saved.
		GameFsm.SendEvent (STATE_END_SCREENSHOT);
		// An empty boat key gives a file name beginning "selfie_", followed by a month-day-year
		// and hour-minute-second stamp.
		string boatKey = ( boat.boatKey.Length == 0 ) ? "selfie" : boat.boatKey;
		saver.TakeScreenshot(boatKey + "_" + DateTime.Now.ToString("MM-dd-yy_hh-mm-ss"), screenshotRect, takeCallback);
		yield return new WaitForSeconds (0.1f);

		/* Grant the player bonus followers based on the current state of the game */
		if( !SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial() )
		{
			// Followers are granted from this run's best score and coins, but not while a trial is
			// running.
			SingletonBehaviour<RivrDataManager>.Instance.AddFollowersForKey(boat.boatKey, _currentBestScore, CurrentCoins);
		}
	}

	/// <summary>
	/// Each frame moves speed toward the target by SmoothStep at 0.25, which is 15.6% of the
	/// remaining gap; going from 1 to 0 runs about 27 frames and then snaps to the exact target.
	/// </summary>
	private IEnumerator TimeSlow(float startSpeed, float targetSpeed, float damp = 0.25f)
	{
		var speed = startSpeed;
		while (Mathf.Abs(speed - targetSpeed) > 0.01f)
		{
			speed = Mathf.SmoothStep(speed, targetSpeed, damp);
			SetTimeScale (speed);
			yield return null;
		}

		speed = targetSpeed;
		SetTimeScale (speed);
	}

	private IEnumerator AnimateDeath()
	{
		// The pause button stays disabled for the rest of the death sequence.
		EnablePauseButton (false);
		// Realtime waits are used because the time scale is changed during this sequence.
		yield return new WaitForSecondsRealtime (0.1f);

		SetTimeScale(0.2f);

		yield return new WaitForSecondsRealtime (0.6f);

		// From 0.7 real seconds into the sequence, a tap can skip the rest of the animation.
		_stateSkipable = true;

		yield return new WaitForSecondsRealtime (0.6f);

		SetTimeScale(1f);

		bool hasStopped = false;
		float belowZeroTime = 0f;
		// The loop ends only after the death body stays at or below 0.3 speed for more than 1
		// second of scaled time in a row; any faster frame resets the count to 0.
		while (!hasStopped)
		{
			if (boat.deathBody.velocity.magnitude <= 0.3f)
			{
				belowZeroTime += Time.deltaTime;
				if (belowZeroTime > 1f)
				{
					hasStopped = true;
					break;
				}
			}
			else
			{
				belowZeroTime = 0f;
			}
			// Exposes the running stillness count on the public belowZero field.
			belowZero = belowZeroTime;

			yield return null;
		}

		yield return new WaitForSecondsRealtime(1f);
		// Moves Death to ProcessDeath, the same target as a tap skip.
		GameFsm.SendEvent (STATE_PROCESS_DEATH);
	}

	private void EnablePauseButton( bool isEnabled )
	{
		// Looks up the GameUI in the scene on each call rather than using the gameUI field.
		FindObjectOfType<GameUI>().pauseButton.interactable = isEnabled;
	}
	
	protected virtual void DoContinueAdOffer()
	{
		// The counter grows when the offer is shown, whether or not the player accepts it.
		GameDataManager.Instance.currentRunData.continuesUsed++;
		WatchAdContinueFrame offerFrame = RMFrameManager.Instance.ShowWatchAdContinue();
		// Accepting leads to ContinueGame and a later respawn; declining goes to results through
		// DidFailPostgame.
		offerFrame.OnSuccess += ContinueGame;
		offerFrame.OnFail += DidFailPostgame;
	}
	
	protected virtual void DidFailPostgame()
	{
		GameFsm.SendEvent (STATE_SHOWRESULT);
	}
	
	protected virtual void DoPostGame()
	{		
		// The coin balance is read before this run's coins are added, so it holds the total from
		// before the run.
		coinsBeforeRun = (int)SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.Resources.Coins;
		coinsToAdd = CurrentCoins;
		StatManager.Instance.Trigger(StatTriggers.ScoreTallied, _currentScore);
		
		// Analytics receives the doubled amount when the coin multiplier is owned, which matches
		// the two AddCoins calls below.
		RMAnalyticsHelper.OnRunEnded (SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought() ? CurrentCoins * 2 : CurrentCoins, GameDataManager.Instance.currentRunData);
		RMAnalyticsHelper.OnTutorialFailed ();
		// Speed tier 0 maps to Low, 1 to Medium, and any other value to High.
		SpeedLevel speedLevel = SpeedLevel.Low;
		switch (boat.currentSpeedTier) {
		case 0:
			speedLevel = SpeedLevel.Low;
			break;
		case 1:
			speedLevel = SpeedLevel.Medium;
			break;
		default:
			speedLevel = SpeedLevel.High;
			break;
		}
		RMAnalyticsHelper.OnAreaFailed (GameDataManager.Instance.currentRunData, speedLevel);
		RMAnalyticsHelper.OnSliceFailed (GameDataManager.Instance.currentRunData, speedLevel);
		SingletonBehaviour<PlayerDataManager>.Instance.AddCoins (CurrentCoins);
		// With the multiplier, 40 run coins add 80 to the balance; SetTopCoins still gets 40.
		if (SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought ()) {
			SingletonBehaviour<PlayerDataManager>.Instance.AddCoins (CurrentCoins);
		}
		SingletonBehaviour<PlayerDataManager>.Instance.SetTopCoins (CurrentCoins);
		SingletonBehaviour<PlayerDataManager>.Instance.SetTopDistance (_currentBestScore);
		SingletonBehaviour<PlayerDataManager>.Instance.SetLastPlayDateForKey (boat.boatKey, DateTime.Now);
		SingletonBehaviour<PlayerDataManager>.Instance.DidFinishGame ();
		// Integer division: a best score of 2350 adds 23 pig coins to those collected during the
		// run.
		_currentPigCoins += _currentBestScore / 100;
		SingletonBehaviour<PlayerDataManager>.Instance.AddPigCoins (_currentPigCoins);
		
		SingletonBehaviour<PlayerDataManager>.Instance.Save ();
		
		RMFrameManager.Instance.ShowPostGameFrame ();
		
		// The frame is cast after it is shown; the field becomes null if the current frame is not
		// a PostGameFrame.
		postGameFrame = RMFrameManager.Instance.CurrentFrame as PostGameFrame;	
	}

	/// <summary>
	/// Clears the coin totals that DoPostGame records for the post-game display;
	/// piggyCoinsBeforeGain is left unchanged.
	/// </summary>
	public void ResetCoinAnimationValues(){
		coinsBeforeRun = 0; 
		coinsToAdd = 0;   
		coinsBeforeGain = 0;
	}

	private IEnumerator WaitRoutine( System.Action action, float duration )
	{
		// Uses scaled time, so the wait stretches or stops with Time.timeScale.
		yield return new WaitForSeconds( duration );
		action();
	}

	public void PlayIntro()
	{
		AudioManager.Instance.ToggleInGame( true );
		AudioManager.Instance.PlayInGameBGM( 2.0f );

		AspectRatio aspect = Device.RatioForSize(Screen.width, Screen.height);
		// The "Ultrawide" animator parameter is 1 only for a 39x18 aspect ratio and 0 for all
		// others.
		float ultrawide = (aspect == AspectRatio._39x18) ? 1f : 0f;
		introAnimator.SetFloat("Ultrawide", ultrawide);

		introAnimator.enabled = true;
		introAnimator.SetTrigger("Animate");
		EventManager.Instance.TriggerEvent(new UniversalEvents.HideLogo( ));
	}

	public void QuickReplay()
	{
		AudioManager.Instance.ToggleInGame( true );
		AudioManager.Instance.PlayInGameBGM( 2.0f );

		AspectRatio aspect = Device.RatioForSize(Screen.width, Screen.height);
		float ultrawide = (aspect == AspectRatio._39x18) ? 1f : 0f;
		introAnimator.SetFloat("Ultrawide", ultrawide);

		introAnimator.enabled = true;
		// Differs from PlayIntro by using the quick trigger and telling the boat the intro was
		// skipped.
		introAnimator.SetTrigger("AnimateQuick");
		boat.OnSkipIntro();
		
		EventManager.Instance.TriggerEvent(new UniversalEvents.HideLogo( ));
	}

	public virtual void StartGameAnimation()
	{
		
	}

	public virtual void ContinueGame()
	{
		_adContinue = true;
		// Saving the distance here lets the resumed run continue counting from it instead of from
		// the respawn point.
		_currentDistanceOffset = _currentDistance;
	}

	public virtual void ResetGame()
	{
		// The current distance itself is not cleared here; it is recomputed on the next InGame
		// update.
		_currentCoins = 0;
		_currentPigCoins = 0;
		_currentBestScore = 0;
		_currentScore = 0;
		_currentDistanceOffset = 0;
		_currentStuntScore.Value = 0;
		_displayNewBest.Value = false;
		_previousBestScore = SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerStats.BestDistance;

		trickBar.GetComponent<PositionCopierXYZ>().targetTransform = fillPosition;
		trickBar.GetComponent<LookAt>().lookTarget = Camera.main.transform;

		GameDataManager.Instance.didWatchAdsOnPostGame = false;

		// Only PostGame and ProcessDeath define a STATE_RESET transition, leading to Idle and
		// InGame respectively.
		GameFsm.SendEvent(STATE_RESET);
	}

	/// <summary>
	/// Called by the character when they respawn to let the game manager know everything is ready to go
	/// </summary>
	public virtual void DidFinishRespawn()
	{
		// The camera and boat are set up again before STATE_RESET, which takes ProcessDeath back
		// to InGame after a continue.
		introAnimator.enabled = false;
		cameraSmoother.enabled = true;
		cameraSmoother.ResetSmoother();
		
		boat.DidStart();

		GameFsm.SendEvent(STATE_RESET);
	}

	public virtual void DidFinishIntro()
	{
		// The run data is reset after InGame's entry has run, so the new run's start time is taken
		// after the game frame is shown.
		GameFsm.SendEvent (STATE_GAMESTART);
		
		GameDataManager.Instance.currentRunData.Reset ();
		GameDataManager.Instance.currentRunData.startTime = RMAnalyticsHelper.SessionTime ();
		RMAnalyticsHelper.OnRunStarted ();
		
	}

	public virtual void PlayContinueAd()
	{

	}

	private void TouchMoved(TouchPlus touch)
	{
		// In game, horizontal drags turn the boat; vertical drags add to the turn with their sign
		// flipped on the left half, so circling around the screen centre turns one way.
		if (_ingame)
		{
			float deltaX = touch.deltaPosition.x;
			float deltaY = 0f;
			if (touch.position.x > _halfScreenWidth)
			{
				deltaY = touch.deltaPosition.y;
			}
			else
			{
				deltaY = -touch.deltaPosition.y;
			}
			
			float degreesX = GetDegreesFromXDistance(deltaX);
			float degreesY = GetDegreesFromYDistance(deltaY);

			float degreesXAbs = Mathf.Abs(degreesX);
			float degreesYAbs = Mathf.Abs(degreesY);
			// When the two parts have opposite signs and the horizontal part is larger, only the
			// horizontal part is used; x 10 and y −4 gives a turn of −10 instead of −6.
			if (((degreesX > 0 && degreesY < 0) || (degreesX < 0 && degreesY > 0)) && degreesXAbs > degreesYAbs)
			{
				boat.TurnBy(-degreesX);
			}
			else
			{
				// Parts with the same sign, or a larger vertical part, are summed: x 3 and y 5
				// gives a turn of −8.
				boat.TurnBy(-(degreesX + degreesY));
			}
		}

		if (_screenshot_controls)
		{
			// In screenshot mode the drag is passed as a fraction of the screen size, for example
			// 108 pixels on a 1080-wide screen gives 0.1.
			cameraRotater.Move (new Vector2 (touch.deltaPosition.x / Screen.width, touch.deltaPosition.y / Screen.height));
		}
	}

	private float GetDegreesFromXDistance(float xPixelDistance)
	{
		// Pixels are converted to centimetres, then to degrees: 80 pixels at 40 pixels per
		// centimetre is 2 cm, or 90° at 45° per cm.
		float deltaCentimeters = xPixelDistance / _inputManager.PixelsPerCentimeterX;
		return deltaCentimeters * _degreesPerCentimeter;
	}

	private float GetDegreesFromYDistance(float yPixelDistance)
	{
		float deltaCentimeters = yPixelDistance / _inputManager.PixelsPerCentimeterY;
		return deltaCentimeters * _degreesPerCentimeter;
	}

	private void RecognizedTapEvent(GestureRecognizer recognizer)
	{
		if (_ingame)
		{
			// A tap jumps when the boat allows it and performs a stunt otherwise.
			if (!boat.Jump())
			{
				boat.PerformStunt();
			}
		}

		// During Death a tap asks for a skip, which only takes effect once the state can be
		// skipped.
		if (_skip) {
			ProcessSkipState ();
		}
	}

	public bool ScreenshotControl
	{
		get{ return _screenshot_controls; }
		set{ _screenshot_controls = value; }
	}

	public bool InGame
	{
		get{ return _ingame; }
	}

	public bool PostScreenshot
	{
		get { return _post_screenshot; }
	}

	private void PrepareFsm()
	{
		GameFsm = new Fsm ("GameManager");

		// These state names are internal; the events sent to the machine are the STATE_ constants,
		// each attached below as a transition.
		FsmState stateIdle = GameFsm.AddState ("Idle");
		FsmState stateInGame = GameFsm.AddState ("InGame");
		FsmState statePausedGame = GameFsm.AddState ("Paused");
		FsmState stateCountdownGame = GameFsm.AddState ("Countdown");
		FsmState stateScreenshot = GameFsm.AddState ("Screenshot");
		FsmState statePostScreenshot = GameFsm.AddState ("PostScreenshot");
		FsmState stateDeath = GameFsm.AddState ("Death");
		FsmState stateProcessDeath = GameFsm.AddState ("ProcessDeath");
		FsmState statePostGame = GameFsm.AddState ("PostGame");
		FsmState stateExit = GameFsm.AddState ("Exit");
		FsmState stateScreenshotDeath = GameFsm.AddState ("ScreenshotDeath");

		stateIdle.AddAction (new FsmDelegateAction(stateIdle, owner => {
			/* ENTRY */
			_ingame = false;
			// Entering Idle clears all run flags, turns off both camera controllers and loads the
			// default map pattern, so every new run starts from the same layout.
			_screenshot_controls = false;
			_post_screenshot = false;
			_skip = false;
			_adContinue = false;
			_firstPlay = false;
			cameraSmoother.enabled = false;
			cameraRotater.enabled = false;

			mapSliceManager.LoadDefaultPattern();

			// A new run's distance starts from zero.
			_currentDistanceOffset = 0;

			var floorPos = floorTransform.position;
			floorPos.y = -0.55f;
			floorTransform.position = floorPos;
		}, owner => {
			/* UPDATE */
		}, owner => {
			/* EXIT */
			introAnimator.enabled = false;
			// Leaving Idle means a run is starting: the camera is reset, the boat is started and
			// area and slice 0 are reported.
			cameraSmoother.enabled = true;
			cameraSmoother.ResetSmoother ();
			
			RMAnalyticsHelper.OnAreaEntered (0);
			RMAnalyticsHelper.OnSliceEntered (0);
			boat.DidStart ();
			NorriZo.DailyQuestNotificationHandler.Instance.StartDailyQuestTracking ();
			
			EventManager.Instance.TriggerEvent (new UniversalEvents.GameDidStartEvent ());
		}));

		stateInGame.AddAction (new FsmDelegateAction( stateInGame, owner => {
			/* ENTRY */
			_ingame = true;
			StatManager.Instance.Trigger (StatTriggers.GameStart, 1);
			// The tutorial check happens on every InGame entry, including returns from pause or a
			// continue.
			_firstPlay = !PlayerDataManager.Instance.IsTutorialKeyAdded("TUT_INITIAL");

			RMFrameManager.Instance.ShowGameFrame();
		}, owner => {
			/* UPDATE */
			UpdateDistance();
			// Distance is updated per frame; the score is updated per physics step in the
			// fixed-update delegate below.
			UpdateChaseState();
		}, owner => {
			/* EXIT */
			_ingame = false;
			StatManager.Instance.Trigger (StatTriggers.GameEnd, 1);
		}, owner => {
			/* FIXED UPDATE */
			UpdateScore();
		}));

		statePausedGame.AddAction (new FsmDelegateAction( statePausedGame, owner => {
			/* ENTRY */
			AudioManager.Instance.PlayPausedBGM();
			// A time scale of 0 also sets the physics step to 0 through SetTimeScale.
			SetTimeScale(0f);
			EnablePauseButton (false);
		}, owner => {
			/* UPDATE */
		}, owner => {
			/* EXIT */
		}));

		stateCountdownGame.AddAction (new FsmDelegateAction( stateCountdownGame, owner => {
			/* ENTRY */
			RMFrameManager.Instance.CurrentFrame.GetComponent<GameUI>().StartCountdown();
		}, owner => {
			/* UPDATE */
		}, owner => {
			/* EXIT */
			SetTimeScale(1f);
			// Countdown exit is where time, the pause button and tricks are restored after a pause
			// or screenshot.
			EnablePauseButton (true);
			boat.canTrick = true;
			AudioManager.Instance.PlayInGameBGM( 0.5f, false );
		}));

		stateScreenshot.AddAction (new FsmDelegateAction (stateScreenshot, owner => {
			/* ENTRY */
			_screenshot_controls = true;
			AudioManager.Instance.PlaySFX( AudioId.RustyClick );
			AudioManager.Instance.ToggleInGame( false );
			AudioManager.Instance.PlayPausedBGM();
			
			// Time eases down to 0 over several frames instead of stopping at once.
			StartCoroutine (TimeSlow (Time.timeScale, 0f));
			
			// The rotating camera takes over from the smoothing camera until the screenshot ends.
			cameraSmoother.enabled = false;
			cameraRotater.enabled = true;
			cameraRotater.StartAction ();
			
			RMFrameManager.Instance.ShowScreenshot ();
			
			/* tutorial */
			EventManager.Instance.TriggerEvent(new TutorialConditionEvent("screenshot_did_show"));
		}, owner => {
			/* UPDATE */
		}, owner => {
			/* EXIT */
			_screenshot_controls = false;
		}));

		statePostScreenshot.AddAction (new FsmDelegateAction (statePostScreenshot, owner => {
			/* ENTRY */
			EventManager.Instance.TriggerEvent (new TutorialConditionEvent("did_take_screenshot"));
			// The exit below undoes the screenshot setup and leaves tricks and the pause button
			// disabled until a countdown ends.
			_post_screenshot = true;
		}, owner => {
			/* UPDATE */
		}, owner => {
			/* EXIT */
			_post_screenshot = false;
			AudioManager.Instance.ToggleInGame( true );
			AudioManager.Instance.PlayInGameBGM( 3.0f, false );
			cameraRotater.enabled = false;
			cameraRotater.StopAction();
			cameraSmoother.enabled = true;
			cameraSmoother.AnimateToCurrentLook ();
			screenshotCamera.gameObject.SetActive (false);
			
			RMFrameManager.Instance.ShowGameFrame();
			EnablePauseButton (false);
			
			boat.canTrick = false;
		}));

		stateDeath.AddAction (new FsmDelegateAction( stateDeath, owner => {
			/* ENTRY */
			EventManager.Instance.TriggerEvent (new TutorialConditionEvent("character_did_die"));
			// Skipping is armed only in Death; AnimateDeath unlocks it after its delay.
			_stateSkipable = false;
			_skip = true;
			// A death that happens while the screenshot or pause frame is open puts the game frame
			// back.
			if( RMFrameManager.Instance.CurrentFrame.Identifier == "SCREENSHOTFRAME" || RMFrameManager.Instance.CurrentFrame.Identifier == "PAUSEFRAME" )
			{
				RMFrameManager.Instance.ShowGameFrame();
			}
			// Stops every coroutine on this object, including a running TimeSlow or screenshot
			// routine, before the death animation starts.
			StopAllCoroutines();
			StartCoroutine(AnimateDeath());

			EventManager.Instance.TriggerEvent(new GameUI.FlashEvent());

			AudioManager.Instance.ToggleInGame(false);
			AudioManager.Instance.PlayDeadBGM(2f);
			// Set directly, so the physics step keeps its previous value until AnimateDeath calls
			// SetTimeScale.
			Time.timeScale = 0.5f;

			//Force end bump conditions
			cameraSmoother.RemoveAllLooks();
			// Earlier camera looks are cleared so bump shakes do not carry into the death shot.
			cameraSmoother.TransformLookAt(boat.rower.root.transform, 0.075f, cameraSmoother.defaultLook.targetOffset, 0.05f);

			cameraSmoother.SetRoot(boat.rower.root.transform);

			deathTime = Time.unscaledTime;

			AudioManager.Instance.PlayLongSFX(AudioId.DeathStinger, false);
		}, owner => {
			/* UPDATE */
		}, owner => {
			/* EXIT */
			_skip = false;
			_stateSkipable = false;
		}, owner => {
			/* FIXED UPDATE */
		}));

		stateProcessDeath.AddAction (new FsmDelegateAction( stateProcessDeath, owner => {
			/* ENTRY */
			SingletonBehaviour<DeltaDNAAdManager>.Instance.ClosedRewardedVideoAd += WatchAdSuccess;
			SingletonBehaviour<DeltaDNAAdManager>.Instance.FailedToShowRewardedVideoAd += WatchAdFail;
			
			// The checks run in order and the first match wins. A continue flag set by
			// ContinueGame plays a rewarded ad and is cleared.
			if (_adContinue) {
				SingletonBehaviour<DeltaDNAAdManager>.Instance.ShowRewardedVideoAd ();
				_adContinue = false;
			} else if (_firstPlay) {
				// First-time players go straight to results.
				GameFsm.SendEvent (STATE_SHOWRESULT);
			} else if (SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial ()) {
				// A trial run also goes straight to results.
				GameFsm.SendEvent (STATE_SHOWRESULT);
			} else if (CurrentScore >= SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerStats.BestDistance * 0.5f && CurrentScore >= 500) {
				// If the current score is greater than or equal to 50% of the previous best distance and that score is at least 500
				// Check for times when user has a bad score
				Debug.LogFormat ("Highscore is beat or 50% close with {0}, Best: {1}", CurrentScore, 
				                 SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerStats.BestDistance);
				
				// With a saved best of 1200, a score of 650 qualifies (at least 600 and at least
				// 500); with a best of 0, any score of 500 or more qualifies.
				DoContinueAdOffer ();
			} else if (GameDataManager.Instance.currentRunData.areasCompleted >= 2) {
				// Check for times when user is 2 or more areas in
				Debug.LogFormat ("Prompting Ad Continue with {0} areas completed", GameDataManager.Instance.currentRunData.areasCompleted);
				
				// A lower score still gets the offer once two or more areas are completed in this
				// run.
				DoContinueAdOffer ();
			} else {
				GameFsm.SendEvent (STATE_SHOWRESULT);
			}
			Debug.LogFormat ("GameManager::GameFsm state {0} entered", owner.GetName ());
		}, owner => {
			/* UPDATE */
		}, owner => {
			// Exit delegate: removes the ad handlers added on entry.
			SingletonBehaviour<DeltaDNAAdManager>.Instance.ClosedRewardedVideoAd -= WatchAdSuccess;
			SingletonBehaviour<DeltaDNAAdManager>.Instance.FailedToShowRewardedVideoAd -= WatchAdFail;
		}));

		statePostGame.AddAction (new FsmDelegateAction( statePostGame, owner => {
			/* ENTRY */
			DoPostGame();
			// Daily quest progress is pushed after DoPostGame has saved the run's results.
			DailyQuestNotificationHandler.Instance.PushDailyQuestProgress();
		}));

		stateExit.AddAction (new FsmDelegateAction(stateExit, owner => {
			SetTimeScale(1f);
		}));

		stateScreenshotDeath.AddAction (new FsmDelegateAction (stateScreenshotDeath, owner => {
			// The screenshot camera is torn down first, then the state moves straight on to Death.
			cameraRotater.enabled = false;
			cameraRotater.StopAction();
			cameraSmoother.enabled = true;
			cameraSmoother.AnimateToCurrentLook ();
			screenshotCamera.gameObject.SetActive(false);

			GameFsm.SendEvent(STATE_SCREENSHOT_DEATH_SKIP);
		}));

		/* Game State Transitions */
		stateIdle.AddTransition(STATE_GAMESTART, stateInGame);

		// From InGame: pause, screenshot and death.
		stateInGame.AddTransition (STATE_PAUSE, statePausedGame);
		stateInGame.AddTransition (STATE_START_SCREENSHOT, stateScreenshot);
		stateInGame.AddTransition (STATE_ONDEATH, stateDeath);
		
		// From Paused: death, resume through countdown, or exit to menu.
		statePausedGame.AddTransition (STATE_ONDEATH, stateDeath);
		statePausedGame.AddTransition (STATE_COUNTDOWN, stateCountdownGame);
		statePausedGame.AddTransition (STATE_EXIT, stateExit);

		stateCountdownGame.AddTransition (STATE_GAMESTART, stateInGame);
		
		// Screenshot leaves through PostScreenshot, or through ScreenshotDeath when the player
		// dies.
		stateScreenshot.AddTransition (STATE_END_SCREENSHOT, statePostScreenshot);
		stateScreenshot.AddTransition (STATE_ONDEATH, stateScreenshotDeath);
		stateScreenshotDeath.AddTransition (STATE_SCREENSHOT_DEATH_SKIP, stateDeath);

		statePostScreenshot.AddTransition (STATE_GAMESTART, stateInGame);
		statePostScreenshot.AddTransition (STATE_ONDEATH, stateDeath);
		statePostScreenshot.AddTransition (STATE_COUNTDOWN, stateCountdownGame);

		// The natural end of the death animation and a tap skip both lead to ProcessDeath.
		stateDeath.AddTransition (STATE_PROCESS_DEATH, stateProcessDeath);
		stateDeath.AddTransition (STATE_SKIP, stateProcessDeath);

		stateProcessDeath.AddTransition (STATE_SHOWRESULT, statePostGame);
		// After a continue, DidFinishRespawn sends STATE_RESET to return here to InGame.
		stateProcessDeath.AddTransition (STATE_RESET, stateInGame);

		// From PostGame, ResetGame or DidFinishRespawn go to Idle, and ExitToMainMenu goes to
		// Exit.
		statePostGame.AddTransition (STATE_RESET, stateIdle);
		statePostGame.AddTransition (STATE_EXIT, stateExit);

		// Starting in Idle runs Idle's entry delegate, so cameraSmoother, cameraRotater,
		// mapSliceManager and floorTransform must already be assigned at this point.
		GameFsm.Start ("Idle");
	}

	private void ProcessSkipState()
	{
		// Taps before AnimateDeath sets the flag are ignored, not queued.
		if (_stateSkipable) {
			GameFsm.SendEvent(STATE_SKIP);
		}
	}
}
