/*
 * Drives the player's boat on top of the Boat base class. FixedUpdate adds forward acceleration
 * and computes a target heading from _boatDirection, and Update turns the rigidbody toward that
 * heading at a speed that depends on whether the boat is grounded. Input calls Jump, TurnBy and
 * PerformStunt. A stunt runs TrickRoutine, which fills the trick bar, plays sounds and combo
 * effects, and calls ClaimTrick once the bar is full. Tutorial events can switch jumping, turning
 * and tricks on or off. Reload has to run before any trick, because it fetches the animator and
 * the trick bar.
 */
using VacuumShaders.CurvedWorld;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Events;
using Lanretor.Recycler;
using Daldedor.Powerups;
using Gallezo;
using Stats;
using Characters;
using Common.Audio;
using TMPro;
using Shop;

public class DragBoat : Boat
{
	public const float DEFAULT_FULL_TURN_DEGREES = 150.0f;
	public const float DEFAULT_GROUND_ROTATION_SPEED = 320.0f;
	public const float DEFAULT_AIR_ROTATION_SPEED = 320.0f;
	public const float DEFAULT_SCORE_SCALE = 1.0f;
	public const float DEFAULT_JUMP_INTERVAL = 1.0f;

	private static int DEFAULT_TRICK_COINS = 15;

	/// <summary>
	/// These are full-path hashes of the four trick states on layer 0 of the rower's animator, and
	/// CheckTricks compares the current state against them.
	/// </summary>
	private static int leftTrickHash = Animator.StringToHash("Base.LeftTrick");
	private static int rightTrickHash = Animator.StringToHash("Base.RightTrick");
	private static int upTrickHash = Animator.StringToHash("Base.UpTrick");
	private static int downTrickHash = Animator.StringToHash("Base.DownTrick");

	/// <summary>
	/// SetPowerup assigns this, and ClaimTrick reads its powerupPrefab.
	/// </summary>
	private CharacterStuntPowerupDefinition _powerup;

	[Header("Jump Properties")]
	public float jumpForce;
	/// <summary>
	/// Unscaled time of the last jump. Jump allows the next one only after _jumpInterval seconds
	/// have passed, and Reload resets this to 0 so the first jump is allowed at once.
	/// </summary>
	public float lastJumpTime;
	/// <summary>
	/// trickCurve and collectorScale are passed unchanged to collector.DidTrick at the start of
	/// each trick.
	/// </summary>
	public AnimationCurve trickCurve;
	public float collectorScale;

	/// <summary>
	/// Non-null from the moment PerformStunt starts TrickRoutine until the routine ends. While it
	/// is set, new stunts are refused, and grounding on a movable surface kills the boat.
	/// </summary>
	public Coroutine trickRoutine;
	public Trick trick;
	public TrickBar trickbar;
	/// <summary>
	/// Fill of the trick bar, capped at Balance.MAXBOAT_TRICK_VALUE. ClaimTrick and Reload set it
	/// back to 0.
	/// </summary>
	protected float trickValue;
	/// <summary>
	/// Counts the stunts since the boat last left the water, and OnWaterExit and Reload reset it.
	/// It chooses the trick effect and the bar gain for each stunt.
	/// </summary>
	protected int trickCombo;
	public DelayedEvent surpriseEvent;
	public bool broadcastEvents;

	private float _groundRotationSpeed = DEFAULT_GROUND_ROTATION_SPEED;
	private float _airRotationSpeed = DEFAULT_AIR_ROTATION_SPEED;
	private float _scoreScale = DEFAULT_SCORE_SCALE;
	/// <summary>
	/// With the default of 150 this is 75 degrees. TurnBy and the airborne branch of
	/// ComputeTargetRotation clamp the heading to this angle on either side of world forward.
	/// </summary>
	private float _halfTurnDegrees = DEFAULT_FULL_TURN_DEGREES / 2.0f;
	private float _fullTurnDegrees = DEFAULT_FULL_TURN_DEGREES;

	private float _jumpInterval = DEFAULT_JUMP_INTERVAL;
	private int _localTrickAmount = DEFAULT_TRICK_COINS;

	public CharacterFaceSwitcher switcher;

	public bool canTurn = true;
	public bool canJump = true;
	public bool canTrick = true;

	/// <summary>
	/// ComputeTargetRotation writes this in FixedUpdate, and ApplyTargetRotation eases the body
	/// toward it in Update.
	/// </summary>
	private Quaternion _targetRotation;
	/// <summary>
	/// Desired travel direction. TurnBy rotates it and Reload resets it to world forward.
	/// </summary>
	private Vector3 _boatDirection;

	private Vector3 _glob1;
	private Vector3 _glob2;

	// Private Properties
	private Animator rootAnimator;
	/// <summary>
	/// Counts the tricks in the current combo. Each trick reschedules ResetTrickCount for
	/// _trickComboDuration seconds later, so the count survives only while tricks start less than 5
	/// seconds apart.
	/// </summary>
	private int _trickCount;
	private float _trickComboDuration = 5.0f;
	/// <summary>
	/// Index 0 is the two-trick combo. From nine tricks on, the last key is reused.
	/// </summary>
	private string[] _comboFXKeys = { "Combo2x", "Combo3x", "Combo4x", "Combo5x", "Combo6x", "Combo7x", "Combo8x", "Combo9x" };

	public float FullTurnDegrees { get { return _fullTurnDegrees; } }
	/// <summary>
	/// Degrees per second that ApplyTargetRotation may turn the body per second, with separate
	/// values on ground and in the air that AssignSkinStats sets.
	/// </summary>
	public float RotationSpeed {
		get {
			if (isGrounded)
				return _groundRotationSpeed;
			return _airRotationSpeed;

		}
	}

	#region Tutorial

	void OnEnable()
	{
		SingletonBehaviour<EventManager>.Instance.AddListener<Tutorial.TutorialActionEvent>(ProcessTutorialEvents);
	}

	void OnDisable()
	{
		// Removing the listener is skipped when the EventManager instance is null.
		EventManager manager = SingletonBehaviour<EventManager>.Instance;
		if(manager != null)
			manager.RemoveListener<Tutorial.TutorialActionEvent>(ProcessTutorialEvents);
	}

	/// <summary>
	/// Only ACTIVATE_BOAT is handled, and any flag missing from the table keeps its current value.
	/// broadcastEvents changes at once. The three abilities change at once, or after "duration"
	/// seconds when that key exists. The values must be a boxed bool and a boxed float, otherwise
	/// the unboxing casts throw.
	/// </summary>
	void ProcessTutorialEvents(Tutorial.TutorialActionEvent actionEvent)
	{
		if (actionEvent.eventKey == "ACTIVATE_BOAT")
		{
			bool jump = canJump;
			bool turn = canTurn;
			bool trick = canTrick;

			if (actionEvent.table.ContainsKey("broadcastEvents"))
				broadcastEvents = (bool)actionEvent.table["broadcastEvents"];

			if (actionEvent.table.ContainsKey("canJump"))
				jump = (bool)actionEvent.table["canJump"];

			if (actionEvent.table.ContainsKey("canTurn"))
				turn = (bool)actionEvent.table["canTurn"];

			if (actionEvent.table.ContainsKey("canTrick"))
				trick = (bool)actionEvent.table["canTrick"];

			if (actionEvent.table.ContainsKey("duration"))
			{
				float duration = (float)actionEvent.table["duration"];
				StartCoroutine(ChangeSettings(duration, jump, turn, trick));
			}
			else
			{
				canJump = jump;
				canTrick = trick;
				canTurn = turn;
			}
		}
	}

	/// <summary>
	/// The wait uses real time, so a paused or scaled timeScale does not stretch the delay.
	/// </summary>
	IEnumerator ChangeSettings(float duration, bool replaceJump, bool replaceTurn, bool replaceTrick)
	{
		yield return new WaitForSecondsRealtime(duration);
		canJump = replaceJump;
		canTrick = replaceTrick;
		canTurn = replaceTurn;
	}
	#endregion

	protected override void Awake()
	{
		_glob1 = Vector3.zero;
		_glob2 = Vector3.zero;
    }

    protected override void Start()
	{
		base.Start();
		// Starts the boat facing world +Z, the same direction that Reload gives _boatDirection.
		this.transform.forward = Vector3.forward;
		trick = GetComponent<Trick>();
    }

	/// <summary>
	/// Reads the rower's animator base layer, and rootAnimator is only assigned in Reload.
	/// </summary>
	public bool CheckTricks(){
		if (rootAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == leftTrickHash)
			return true;
		if (rootAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == rightTrickHash)
			return true;
		if (rootAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == upTrickHash)
			return true;
		if (rootAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == downTrickHash)
			return true;
		return false;
	}

	#region Events
	protected override void IsGrounded(bool onMovable)
	{
		base.IsGrounded(onMovable);
        // Landing on a movable surface while a trick is still running is fatal.
        if (onMovable && isAlive && trickRoutine != null)
        {
            Die();
            return;
        }
    }

	protected override void OnWater(bool onWater)
	{
		base.OnWater(onWater);
        if (onWater && isAlive)
		{
			// Only the first water contact after being airborne clears onAir and fires DidLand, so
			// the landing animation plays once per landing.
			if(onAir)
			{
                onAir = false;
				SetTriggerAnimation("DidLand");
			}
        }
	}

	protected override void OnWaterExit()
	{
		base.OnWaterExit();
		trickCombo = 0;
	}

	public virtual bool Jump()
	{
		// Example: with lastJumpTime 10 and the default interval of 1, a jump succeeds only once
		// the unscaled time passes 11.
		if (canJump && isGrounded && lastJumpTime + _jumpInterval < Time.unscaledTime)
		{
			TriggerTutorialEvent("did_jump");
			AudioManager.Instance.PlaySFX(AudioId.Jump);
			lastJumpTime = Time.unscaledTime;
			Vector3 velocity = rigidBody.velocity;
			// A downward velocity is cleared first, so the impulse is not partly spent cancelling
			// a fall and the jump height stays consistent.
			velocity.y = Mathf.Max(velocity.y, 0);
			rigidBody.velocity = velocity;
			rigidBody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
			return true;
		}
        return false;
    }

	public virtual bool PerformStunt()
	{
		// A stunt needs the boat airborne, with no trick animation playing and no TrickRoutine
		// running.
		if (canTrick && !isGrounded && !CheckTricks() && trickRoutine == null)
        {
			// The post-increment passes the old count, so the first stunt after leaving the water
			// asks for effect 0.
			string trickFX = trick.GetTrickEffect(trickCombo++);
			trickRoutine = StartCoroutine(TrickRoutine(trick.RandomTrickData(), trickFX));
            return true;
        }
		return false;
    }

    public virtual void TurnBy(float angle)
    {
		if (!canTurn)
			return;
		if(broadcastEvents)
			TriggerTutorialEvent("did_move");
		// Turns the heading by angle about world Y, then clamps its yaw. Example with 75 degrees:
		// a yaw of 70 turned by 10 becomes 80 and is clamped to 75. A yaw of -10 reads as 350 and
		// is held within 285 to 360.
		_boatDirection = (Quaternion.Euler(0f, angle, 0f)) * _boatDirection;
		Quaternion rotation = Quaternion.LookRotation(_boatDirection);
		Vector3 euler = rotation.eulerAngles;
		if (euler.y > 180)
		{
			euler.y = Mathf.Clamp(euler.y, (360.0f - _halfTurnDegrees), 360);
		}
		else
		{
            euler.y = Mathf.Clamp(euler.y, 0, _halfTurnDegrees);
		}
		euler.x = transform.rotation.x;
		rotation.eulerAngles = euler;
		_boatDirection = rotation * Vector3.forward;
    }

	public void TriggerTutorialEvent(string key)
	{
		if(broadcastEvents)
			SingletonBehaviour<EventManager>.Instance.TriggerEvent(new Tutorial.TutorialConditionEvent(key));
	}

	public bool IsPerformingTrick()
	{
		return trickRoutine != null;
	}

	IEnumerator TrickRoutine(TrickData data, string trickPrefabString)
	{
		if(broadcastEvents)
			TriggerTutorialEvent("begin_trick");
		float progressScale = 1.0f;
		// The pending reset is cancelled before the count is raised, which keeps a combo alive
		// while tricks follow closely.
		CancelInvoke("ResetTrickCount");
		_trickCount++;

		switcher.Happy();
		// progressScale is fixed at 1 here, so the first argument is 1.
		collector.DidTrick(1.0f / progressScale, collectorScale, trickCurve);
		GameObject obj = ObjectRecycler.Instance.Spawn(trickPrefabString);
		obj.transform.SetParent(boatRoot);
		obj.transform.localPosition = Vector3.zero;
		SetTriggerAnimation(data.trickTriggerKey);
		trickbar.Show();

		// Gains more Trick as you use in a set duration
		float comboBarValue = trick.ComboBarValue(trickCombo);
		// Example, if the maximum were 100: a value of 80 plus a gain of 30 caps at 100, giving a
		// percent of 1.0. That plays Stunt3 and leads to a claim once the trick ends.
		trickValue = Mathf.Min(trickValue + comboBarValue, Balance.MAXBOAT_TRICK_VALUE);
		float trickPercent = trickValue / Balance.MAXBOAT_TRICK_VALUE;
		trickbar.AnimateTo(trickPercent, 0.75f);
		SingletonBehaviour<StatManager>.Instance.Trigger(StatTriggers.Stunt, 1);
		if (trickPercent < 0.33f) {
			AudioManager.Instance.PlaySFX (AudioId.Stunt1);
		} else if (trickPercent < 0.66f) {
			AudioManager.Instance.PlaySFX (AudioId.Stunt2);
		} else {
			AudioManager.Instance.PlaySFX (AudioId.Stunt3);
		}

		SingletonBehaviour<GameManager>.Instance.AddStuntScore();

		// Combo: display combo value
		int trickCountIdx = Mathf.Clamp(_trickCount - 2, 0, _comboFXKeys.Length - 1);
		if(_trickCount >= 2)
		{
			GameObject comboText = ObjectRecycler.Instance.Spawn(_comboFXKeys[trickCountIdx]);
			comboText.transform.SetParent(boatRoot);
			comboText.transform.localPosition = Vector3.zero;
		}

		// Reset combo count for player
		Invoke("ResetTrickCount", _trickComboDuration);

		// This wait uses scaled time, so the trick lasts longer in game-time terms when timeScale
		// is reduced.
		yield return new WaitForSeconds(data.trickDuration);

		// The reward is claimed only after the trick animation has had its duration, and only when
		// the bar is full.
		if (trickValue >= Balance.MAXBOAT_TRICK_VALUE)
		{
			ClaimTrick();
        }
		// trickRoutine stays set for one more frame after the claim before new stunts are allowed.
		yield return null;

		trickRoutine = null;
		if(broadcastEvents)
			TriggerTutorialEvent("did_trick");
	}

	private void ResetTrickCount()
	{
		_trickCount = 0;
	}

	/// <summary>
	/// Empties the bar, sends one pig coin and plays the completion sound. If a powerup prefab is
	/// set, it instantiates the prefab and applies it to this boat, then fires a resource update
	/// with zero amounts.
	/// </summary>
	private void ClaimTrick()
	{
		trickValue = 0;
		trickbar.AnimateTo(0);
		SingletonBehaviour<EventManager>.Instance.TriggerEvent(new GameAddPigCoins(1));

		AudioManager.Instance.PlayLongSFX (AudioId.StuntComplete, false);

		if(_powerup.powerupPrefab != null)
        {
			GameObject powerupGo = Instantiate(_powerup.powerupPrefab);
			PowerupItem powerup = powerupGo.GetComponent<PowerupItem>();
			powerup.ApplyPowerup(this);
        }

		SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UpdateResourceEvent(0f, 0d));
	}

	#endregion

	#region Internal
	protected override void FixedUpdate()
    {
		base.FixedUpdate();
        Accelerate();
		ComputeTargetRotation();
    }

    protected override void Update()
    {
		base.Update();
		ApplyTargetRotation();
    }

    private void ApplyTargetRotation()
    {
        // RotateTowards limits each step to RotationSpeed times deltaTime degrees, which is about
        // 5.1 degrees in a 60 fps frame at the default 320.
        rigidBody.MoveRotation(Quaternion.RotateTowards(rigidBody.rotation, _targetRotation, RotationSpeed * Time.deltaTime));
    }

    private void ComputeTargetRotation()
    {
        // On the ground the heading is projected onto the surface plane and keeps the boat's own
        // up vector, so the boat follows slopes.
        if (isGrounded)
        {
			Vector3 dir = Vector3.ProjectOnPlane(_boatDirection, transform.up);
			dir.Normalize();
			_targetRotation = Quaternion.LookRotation(dir, transform.up);
        }
        else
        {
            Vector3 dir = Vector3.ProjectOnPlane(_boatDirection, transform.up);

			// Hack to fix bugs with slopes
			dir.y = 0.0f;
			dir.Normalize();

			// In the air the heading is flattened and its yaw is limited. Example: at 90 degrees
			// with a 75 degree limit, interp is 0.833 and the Slerp yields 75 degrees. A heading
			// of exactly 0 gives 0/0, which is NaN and becomes 0, so the result is straight
			// forward.
			float angle = Vector3.SignedAngle(Vector3.forward, dir, Vector3.up);
			float clampedAngle = Mathf.Clamp(angle, -_halfTurnDegrees, _halfTurnDegrees);
			float interp = Mathf.Abs(clampedAngle / angle);
			if (float.IsNaN(interp)) interp = 0f;
			dir = Vector3.Slerp(Vector3.forward, dir, interp);

            _targetRotation = Quaternion.LookRotation(dir, Vector3.up);
        }
    }

    private void Accelerate()
    {
		if (isAlive && canRow)
		{
			float forwardAlignment = Vector3.Dot(transform.forward, Vector3.forward);
			// Force is applied only while the boat faces within about 84 degrees of world forward
			// (a dot product above 0.1), so a boat turned sideways or backward gets no push.
			if (forwardAlignment > 0.1f)
			{
				rigidBody.AddForce(transform.forward * GetForce() * Time.fixedDeltaTime, ForceMode.Acceleration);
			}
		}
	}

	#endregion

	#region External

	public override void Bump(Vector3 direction, ForceMode mode = ForceMode.Force)
	{
		base.Bump(direction, mode);
		switcher.Hurt();
	}

	public override void Destroy()
	{
		base.Destroy(); 
    }

	public override void Reload()
	{
		base.Reload();
		// Reload resets every per-run value. The animator comes from the rower, and the trick bar
		// is reset only when GameManager provides one.
		rootAnimator = rower.GetComponent<Animator>();
		surpriseEvent.OnReset();
		trickRoutine = null;
		rigidBody.isKinematic = false;
		rigidBody.mass = 50.0f;
		gameObject.layer = LayerMask.NameToLayer("Player");
		if (SingletonBehaviour<GameManager>.Instance.trickBar != null)
		{
			trickbar = SingletonBehaviour<GameManager>.Instance.trickBar;
            trickbar.Hide();
            trickbar.currentValue = trickValue = 0;
		}
		_boatDirection = Vector3.forward;
		_targetRotation = Quaternion.identity;
		lastJumpTime = 0;
		trickCombo = 0;
		SetTriggerAnimation("Reset");
		switcher.ResetFSM();
	}

	public override void AssignSkinStats(SkinStats stats)
	{
		base.AssignSkinStats(stats);
		_scoreScale = stats.scoreScale;
		_groundRotationSpeed = stats.groundRotationSpeed;
		_airRotationSpeed = stats.airRotationSpeed;
		jumpForce = stats.jumpForce;
	}

	public void OnChaserShow()
    {
        SetTriggerAnimation("Surprise");
		if (surpriseEvent != null)
			surpriseEvent.PlayEvent();
	}

	public void OnSkipIntro()
	{
		SetTriggerAnimation("IdleSkip");
		if (surpriseEvent != null && surpriseEvent.delayedEvent != null)
			surpriseEvent.delayedEvent.Invoke();
	}

    public override void Die()
    {
		base.Die();
		switcher.Die();
		// Death makes the body kinematic and moves it to the Floater layer. It spawns a recycled
		// "Death" object and keeps it on deathBody for 5 seconds.
		rigidBody.isKinematic = true;
		gameObject.layer = LayerMask.NameToLayer("Floater");
		GameObject counterWeight = ObjectRecycler.Instance.Spawn("Death");
		StartCoroutine(FollowTarget(counterWeight.transform, deathBody.transform, 5.0f));
	}

	/// <summary>
	/// Copies the target's position every frame until duration seconds of scaled time have passed.
	/// </summary>
	IEnumerator FollowTarget(Transform follower, Transform target, float duration)
	{
		float elapsed = 0;
		while(elapsed < duration)
		{
			follower.position = target.position;
			elapsed += Time.deltaTime;
			yield return null;
		}
	}

    [ContextMenu("Get All Child Detachables")]
    public override void GetAllChildDetachables()
    {
        detachables = GetComponentsInChildren<Detachable>();
	}

	[ContextMenu("Get Ragdoller")]
    public void GetRagdoller()
    {
        rower = GetComponentInChildren<Ragdoller>();
		// deathBody is updated only when a Ragdoller child is found.
		if (rower)
			deathBody = rower.root;
	}

	[ContextMenu("Get FaceSwitcher")]
	public void GetFaceSwitcher()
	{
		switcher = GetComponentInChildren<CharacterFaceSwitcher>();
	}

	[ContextMenu("Load All References")]
	public void GetAllReferences()
	{
		// Fills the ragdoll, detachables and face switcher references from the children in one
		// step, through the editor context menu.
		GetRagdoller();
		GetAllChildDetachables();
		GetFaceSwitcher();
	}

	public float ScoreScale {
		get { return _scoreScale; }
	}

	public void SetPowerup(CharacterStuntPowerupDefinition powerup)
	{
		_powerup = powerup;
	}

	#endregion
}
