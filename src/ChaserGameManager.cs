/*
 * Runs a chase on top of the base game loop: each UpdateChaseState call reads the boat's average
 * speed and moves a chaser through Hidden, Approaching and Attacking, scaling its timers by
 * Time.deltaTime and raising ChaseEvent Start, Chasing and End through the event manager. The
 * chase tuning comes from the selected character's skin stats, which ReloadBoat copies into fields
 * when it rebuilds the boat from its prefab. ResetGame and the ContinueSteps coroutine both reload
 * the boat, move boat and chaser to their start points, clear the chase counters and grant an
 * immunity window before any chase logic runs. Boat death goes through BoatDiedEventHandler to
 * EndGame.
 */
using Common.Audio;
using DG.Tweening;
using Lanretor.DataPersistence;
using Lanretor.Events;
using Lanretor.Util;
using UnityEngine;
using UnityEngine.UI;
using UniversalEvents;
using Characters;
using Facebook.Unity;

using System.Collections;
using System.Collections.Generic;

public class SamplePoint
{
    public float positionDelta;
    public float timeDelta;

    public SamplePoint(float positionDelta, float timeDelta)
    {
      this.positionDelta = positionDelta;
      this.timeDelta = timeDelta;
    }
}

public class ChaserGameManager : GameManager
{
    #region Editor
    public Transform chaserStart;
    public Transform continueSpawnPos;
    public List<SpeedTier> speedTiers;

    /// <summary>
    /// Drives the branch taken in UpdateChaseState; ResetGame and ContinueSteps put it back to
    /// Hidden.
    /// </summary>
    public ChaseState chaseState = ChaseState.Hidden;

    /// <summary>
    /// Copied from boat.averageSpeed on every call that is past the immunity window; nothing in
    /// this class reads it back.
    /// </summary>
    public float speedPrint;
    public Chaser chaser;
    public ParticleSystem clouds;
    public string defaultPatternKey;

    /// <summary>
    /// Set when the Start warning fires and cleared only in the Hidden branch once speed recovers,
    /// so ShowChaser and HideChaser leave it as it was.
    /// </summary>
    bool bIsWarned = false;
    /// <summary>
    /// Kept in 0–1 by Clamp01; reaching 1 on a slow call is what allows an attack.
    /// </summary>
    float chaseProgress = 0;
    float currentAttackTime = 0;
    /// <summary>
    /// While above zero, UpdateChaseState only counts it down and skips all chase logic.
    /// </summary>
    float chaseImmunity = 0;

    /// <summary>
    /// These defaults are overwritten from the skin stats every time ReloadBoat runs; warningScale,
    /// timeBelowMinimum and timeAtBehind are not.
    /// </summary>
    float initialChaseImmunity = 2.0f;
    float minimumSpeed = 1.0f;
    float minimumWarningSpeed = 1.0f;
    float timeBelowMinimumDurationTrigger = 1.0f;
    float timeBelowMinimum = 0;
    float fallBehindSpeed = 1.0f;
    float fallBehindDurationTrigger = 1.0f;
    float timeAtBehind = 0;
    float chaseDecrement = 1.0f;
    float attackPause = 2.0f;
    /// <summary>
    /// Recomputed as 0.5 + progress × 0.5 while approaching, and the Start warning sends whatever
    /// value was last computed, so it is 0.5 only until the first chase.
    /// </summary>
    float warningScale = 0.5f;

    #endregion

    void Initialize()
    {
            
    }

    public override void UpdateChaseState()
    {
        if(chaseImmunity > 0)
        {
            // Example: with immunity 2 every call returns here until 2 seconds of deltaTime have
            // been subtracted.
            chaseImmunity -= Time.deltaTime;
            return;
        }
        speedPrint = boat.averageSpeed;
        if (chaseState == ChaseState.Hidden)
        {
            if (boat.averageSpeed < minimumWarningSpeed && !bIsWarned)
            {
                // Warning step: more than timeBelowMinimumDurationTrigger seconds under
                // minimumWarningSpeed sends Start once. The timer is not cleared when the warning
                // fires, so it is already past the trigger when the next branch runs.
                timeBelowMinimum += Time.deltaTime;
                if(timeBelowMinimum > timeBelowMinimumDurationTrigger)
                {
                    bIsWarned = true;
                    SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ChaseEvent(ChaseEvent.ChaseState.Start, warningScale));
                }
            }
            else if (boat.averageSpeed < minimumSpeed && bIsWarned)
            {
                // Because the timer already passed the trigger while warning, the first warned
                // call under minimumSpeed shows the chaser at once; with the 1/1/1 defaults, 1.1 s
                // at speed 0.5 warns and the next such call shows.
                timeBelowMinimum += Time.deltaTime;
                if (timeBelowMinimum > timeBelowMinimumDurationTrigger)
                {
                    ShowChaser();
                }
            }
            else
            {
                //if you were warned, send an OK
                if (bIsWarned)
                {
                    // Reached by any other case, including a warned boat whose speed sits between
                    // minimumSpeed and minimumWarningSpeed, which clears the warning and restarts
                    // the timer.
                    bIsWarned = false;
                    SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ChaseEvent(ChaseEvent.ChaseState.End, 0));
                }
                timeBelowMinimum = 0;
            }
        }
        else if(chaseState == ChaseState.Approaching)
        {
            if(boat.averageSpeed > fallBehindSpeed)
            {
                // Fast enough: progress drains at chaseDecrement per second, and only while it
                // sits at 0 does timeAtBehind count down; e.g. progress 0.6, decrement 1, trigger
                // 1 gives 0.6 s to empty plus 1 s before hiding.
                chaseProgress -= chaseDecrement * Time.deltaTime;
                chaseProgress = Mathf.Clamp01(chaseProgress);
                // The exact comparison works because Clamp01 returns exactly 0 for any negative
                // input.
                if(chaseProgress == 0)
                {
                    timeAtBehind -= Time.deltaTime;
                    if(timeAtBehind <= 0)
                    {
                        HideChaser();
                    }
                }
            }
            else
            {
                // timeAtBehind is refilled only on slow calls, so a chaser shown with progress 0
                // and timeAtBehind 0 hides on its first fast call.
                timeAtBehind = fallBehindDurationTrigger;
                var tier = SpeedTier.TierForValue(speedTiers, boat.averageSpeed);
                float force = tier.speedForce;
                // The speed tier supplies a per-second force; e.g. force 0.5 takes 2 seconds to go
                // from 0 to 1.
                chaseProgress +=  force* Time.deltaTime;
                chaseProgress = Mathf.Clamp01(chaseProgress);

                // All three must hold; if CanAttack is false progress stays pinned at 1 and
                // Chasing events keep being sent.
                if(boat.isAlive && chaseProgress >= 1 && chaser.CanAttack())
                {
                    Attack();
                    // Clearing the timer means the warn and show delays start over after the
                    // attack ends in HideChaser.
                    timeBelowMinimum = 0;
                }
            }
            // Maps progress 0–1 onto 0.5–1; e.g. progress 0.4 gives 0.7.
            warningScale = 0.5f + (chaseProgress * 0.5f);
            SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ChaseEvent(ChaseEvent.ChaseState.Chasing, warningScale));
            chaser.chaseProgress = chaseProgress;
        }
        else if (chaseState == ChaseState.Attacking)
        {
            // attackPause seconds after Attack zeroes the timer, the chaser hides and the state
            // returns to Hidden.
            currentAttackTime += Time.deltaTime;
            if(currentAttackTime >= attackPause)
            {
                HideChaser();
            }
        }
    }

    void ShowChaser()
    {
        // Leaves bIsWarned, timeBelowMinimum and timeAtBehind untouched, so the Approaching branch
        // starts from their current values.
        chaseState = ChaseState.Approaching;
        chaser.Show();
        chaser.follow = true;
    }

    void HideChaser()
    {
        // Zeroes progress and sends End, but keeps bIsWarned and timeBelowMinimum as they were.
        chaseState = ChaseState.Hidden;
        chaseProgress = 0;
        chaser.Hide();
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ChaseEvent(ChaseEvent.ChaseState.End, 0));
    }

    void Attack()
    {
        chaser.Attack();
        chaseState = ChaseState.Attacking;
        currentAttackTime = 0;
        // End is sent as the attack starts, so the chase signal closes before the attackPause
        // countdown runs.
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ChaseEvent(ChaseEvent.ChaseState.End, 0));
    }
    protected override void Update()
    {
        base.Update();
    }

    [ContextMenu("Continue Game")]
    public override void ContinueGame()
    {
        base.ContinueGame();
        // The base continue runs first; the coroutine then rebuilds the boat over the following
        // frames.
        StartCoroutine(ContinueSteps());
    }

    IEnumerator ContinueSteps()
    {
        // Shows the quick-load overlay and disables the camera components before the reload; the
        // overlay is hidden only at the end. The 0.25 s wait uses scaled time.
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.QuickLoadShow());
        cameraSmoother.enabled = false;
        cameraRotater.enabled = false;
        yield return new WaitForSeconds(0.25f);
        //if trial skin is selected
        if (SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial())
        {
            var skinItem = SingletonBehaviour<PlayerDataManager>.Instance.GetTrialSkinItem();
            ReloadBoat(skinItem);
        }//if normal use currently equipped item
        else
        {
            currentCharacter = SingletonBehaviour<PlayerDataManager>.Instance.GetSelectedCharacterKey();
            ReloadBoat(currentCharacter);
        }
        yield return null;
        ReloadCharacter();
        boat.transform.position = startPoint.position;
        boat.transform.up = Vector3.up;

        boat.Died += BoatDiedEventHandler;
        boat.Reload();
        // Stop, Clear and Play restart the clouds with no leftover particles; the true argument
        // applies each call to child particle systems as well.
        clouds.Stop(true);
        clouds.Clear(true);
        clouds.Play(true);
        chaser.ResetGame();

        yield return null;
        mapSliceManager.QuickResetValues();
        var temppos = floorTransform.position;
        temppos.y = -0.55f;
        floorTransform.position = temppos;
        yield return null;
        boat.OnSkipIntro();
        // The chaser is placed at chaserStart after the map reset and reset again there.
        chaser.transform.position = chaserStart.position;
        chaser.ResetGame();
        chaseState = ChaseState.Hidden;
        // The chained assignment zeroes all three counters.
        timeBelowMinimum = timeAtBehind = chaseProgress = 0;

        // Restarts the grace period during which UpdateChaseState does nothing.
        chaseImmunity = initialChaseImmunity;
        yield return null;
        boat.DidStart();
        yield return null;
        AudioManager.Instance.ToggleInGame(true);
        AudioManager.Instance.PlayInGameBGM(0.5f, true, 1f);
        introAnimator.enabled = true;
        introAnimator.SetTrigger("AnimateFall");
        // Hides the overlay last, after audio and the intro fall trigger are set up.
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.QuickLoadHide());
    }

    /// <summary>
    /// Runs the same reload as ContinueSteps without waiting between steps, calls base.ResetGame
    /// between the two chaser resets, then tries to load the in-game tutorial.
    /// </summary>
    public override void ResetGame()
    {
        //if trial skin is selected
        if (SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial())
        {
            var skinItem = SingletonBehaviour<PlayerDataManager>.Instance.GetTrialSkinItem();
            ReloadBoat(skinItem);
        }//if normal use currently equipped item
        else
        {
            currentCharacter = SingletonBehaviour<PlayerDataManager>.Instance.GetSelectedCharacterKey();
            ReloadBoat(currentCharacter);
        }
        ReloadCharacter();
        boat.transform.position = startPoint.position;
        boat.transform.up = Vector3.up;

        boat.Died += BoatDiedEventHandler;
        boat.Reload();
        clouds.Stop(true);
        clouds.Clear(true);
        clouds.Play(true);
        chaser.ResetGame();
        base.ResetGame();
        chaser.transform.position = chaserStart.position;
        chaser.ResetGame();
        chaseState = ChaseState.Hidden;
        timeBelowMinimum = timeAtBehind = chaseProgress = 0;
        chaseImmunity = initialChaseImmunity;
        SingletonBehaviour<Tutorial.TutorialManager>.Instance.TryLoadIngameTutorial();
    }

    [ContextMenu("Reload Character")]
    public void ReloadCharacter()
    {
        //if trial skin is selected
        if (SingletonBehaviour<PlayerDataManager>.Instance.IsRunningTrial())
        {
            var skinItem = SingletonBehaviour<PlayerDataManager>.Instance.GetTrialSkinItem();
            ReloadBoat(skinItem);
        }//if normal use currently equipped skin
        else
        {
            currentCharacter = SingletonBehaviour<PlayerDataManager>.Instance.GetSelectedCharacterKey();
            ReloadBoat(currentCharacter);
        }
    }

    /// <summary>
    /// A trial item carries both the character key and the skin key.
    /// </summary>
    protected void ReloadBoat(CharacterSkinItem item)
    {
        ReloadBoat(item.characterKey, item.skinKey);
    }

	protected void ReloadBoat(string key, string skinKey = null)
	{
        // True only when a character was loaded before and the new key differs; it picks an
        // animated intro pose over a snapped one.
        bool isMoving = false;
        if (currentCharacterData)
        {
            isMoving = currentCharacterData.key != key;
        }
        if (boat != null)
        {
            // The old boat is torn down before the replacement is instantiated, so only one boat
            // exists at a time.
            boat.Destroy();
            Destroy(boat.gameObject);
        }

        currentCharacterData = GameDataManager.Instance.CharacterList.CharacterDataForKey(key);
        powerupDefinition = GameDataManager.Instance.PowerupList.DefinitionForPowerup(currentCharacterData.powerup);
        // A null skin key falls back to the accessory equipped for that character.
        var useskin = skinKey == null ? SingletonBehaviour<PlayerDataManager>.Instance.GetEquippedAccessoryForCharacterKey(key) : skinKey;
        var skin = currentCharacterData.IngameSkinForKey(useskin);
        var stats = currentCharacterData.CharacterStatsForKey(useskin);
        if (trickBar != null)
        {
            trickBar.SetPowerImage(powerupDefinition.sprite);
        }
        // These stats are the values UpdateChaseState reads; the chaseProgress and
        // currentAttackTime copied here are zeroed again by ResetGame and ContinueSteps.
        initialChaseImmunity = stats.initialChaseImmunity;
        minimumSpeed = stats.minimumSpeed;
        minimumWarningSpeed = stats.minimumWarningSpeed;
        timeBelowMinimumDurationTrigger = stats.timeBelowMinimumDurationTrigger;
        fallBehindSpeed = stats.fallBehindSpeed;
        fallBehindDurationTrigger = stats.fallBehindDurationTrigger;
        chaseProgress = stats.chaseProgress;
        chaseDecrement = stats.chaseDecrement;
        attackPause = stats.attackPause;
        currentAttackTime = stats.currentAttackTime;


        var prefab = currentCharacterData.gamePrefab;
        boat = Instantiate(prefab).GetComponent<DragBoat>();
        boat.SetPowerup(powerupDefinition);
        boat.boatKey = key;
        boat.AssignSkinStats(stats);
        // Example: FullTurnDegrees 360 with CentimetersForFullTurn 12 gives 30 degrees per
        // centimetre.
        DegreesPerCentimeter = boat.FullTurnDegrees / CentimetersForFullTurn;
        var placer = boat.GetComponent<CharacterSkinPlacer>();
        placer.PlaceCharacterSkin(skin);
        boat.transform.position = startPoint.position;
        boat.transform.up = Vector3.up;

        // Each newly created boat needs its own Died subscription so its death reaches EndGame.
        boat.Died += BoatDiedEventHandler;
        boat.Reload();
        chaser.ResetGame();

        // The animator is off while the intro pose is set; ContinueSteps re-enables it before
        // triggering AnimateFall.
        introAnimator.enabled = false;
        var transformSetter = introAnimator.GetComponent<TransformSetter>();
        // The pose side is the inverse of invertIntroStart and is snapped unless the character
        // changed.
        transformSetter.isLeft = !currentCharacterData.invertIntroStart;
        if (!isMoving)
        {
            transformSetter.SetTransform();
        }
        else
        {
            transformSetter.SetTransformAnimated(0.2f);
        }
        introAnimator.SetBool("StartLeft", !currentCharacterData.invertIntroStart);
        introAnimator.SetBool("MoveLeft", !currentCharacterData.invertIntroMovement);
    }

    public override void StartGameAnimation()
    {
        base.StartGameAnimation();
        chaser.PlayIntro();
    }

    public void OnChaserShow()
    {
        boat.OnChaserShow();
    }

    protected override void OnMapReload(MapReloadEvent reloadEvent)
    {
        base.OnMapReload(reloadEvent);
        // The base reload runs first, then the default pattern is loaded and the tutorial check
        // runs.
        mapSliceManager.LoadDefaultPattern();
        SingletonBehaviour<Tutorial.TutorialManager>.Instance.TryLoadIngameTutorial();
    }

    protected override void OnCharacterReload(CharacterReloadEvent reloadEvent)
    {
        base.OnCharacterReload(reloadEvent);
        ReloadCharacter();
    }

    void BoatDiedEventHandler(object sender)
    {
        EndGame();
    }

    public override void EndGame()
    {
        // The chaser ends first, then the base game, and End is sent last.
        chaser.EndGame();
        base.EndGame();
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new ChaseEvent(ChaseEvent.ChaseState.End, 0));
    }
}
