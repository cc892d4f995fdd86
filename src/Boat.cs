using System.Collections.Generic;
using UnityEngine;
using Daldedor.Powerups;

/// <summary>
/// Physics and state of a raft and its rower. Water and ground come from the physics contacts: a
/// trigger on the Water layer is water, any collision is ground, and a collision on the
/// MovingObstacle layer is movable ground. The boat samples how fast it moves downstream, dies by
/// detaching its ragdoll, and is made ready for a new run by Reload.
/// </summary>
public class Boat : Damageable
{
	public bool isAlive = true;
	public bool isGrounded;
	/// <summary>
	/// Set when the boat leaves every water and ground contact; the subclass clears it on landing.
	/// </summary>
	public bool onAir;
	public bool canRow;

	public Rigidbody rigidBody;
	public CoinCollector collector;
	public Transform boatRoot;
	public Ragdoller rower;
	public Rigidbody deathBody;
	public Detachable[] detachables;

	[Header("Speed")]
	/// <summary>
	/// Downstream speed in units per second, averaged over the last speedSampleDuration seconds.
	/// </summary>
	public float averageSpeed;
	/// <summary>
	/// Index in speedTiers of the tier averageSpeed reaches.
	/// </summary>
	public int currentSpeedTier;
	public List<SpeedTier> speedTiers;
	public float speedSampleDuration = 1.0f;

	public string boatKey = "";

	private float _rowingForce;
	private float _additionalSpeed;

	private Queue<SamplePoint> _samples = new Queue<SamplePoint>();
	private float _sampledDistance;
	private float _sampledTime;
	private float _lastSampleZ;

	private List<Collider> _waterContacts = new List<Collider>();
	private List<Collider> _groundContacts = new List<Collider>();

	private List<PowerupEffect> _powerups = new List<PowerupEffect>();

	protected Animator animator;

	/// <summary>
	/// Added to the skin's rowing force by power-ups; each adds and later takes away its own share.
	/// </summary>
	public float AdditionalSpeed
	{
		get { return _additionalSpeed; }
		set { _additionalSpeed = value; }
	}

	#region Unity

	protected virtual void Awake()
	{
		if (rigidBody == null)
			rigidBody = GetComponent<Rigidbody>();
	}

	protected virtual void Start()
	{
		_lastSampleZ = transform.position.z;
	}

	protected virtual void Update()
	{
	}

	protected virtual void FixedUpdate()
	{
		DropLostContacts();
		SampleSpeed();
	}

	#endregion

	#region Contacts

	private void OnTriggerEnter(Collider other)
	{
		if (!IsWater(other))
			return;
		if (!_waterContacts.Contains(other))
			_waterContacts.Add(other);
		OnWater(true);
	}

	private void OnTriggerExit(Collider other)
	{
		if (_waterContacts.Remove(other) && _waterContacts.Count == 0)
		{
			OnWater(false);
			OnWaterExit();
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (!_groundContacts.Contains(collision.collider))
			_groundContacts.Add(collision.collider);
		IsGrounded(collision.gameObject.layer == LayerMask.NameToLayer("MovingObstacle"));
	}

	private void OnCollisionExit(Collision collision)
	{
		if (_groundContacts.Remove(collision.collider))
			UpdateGrounded();
	}

	/// <summary>
	/// A collider destroyed or switched off while touching sends no exit, so it is dropped here.
	/// </summary>
	private void DropLostContacts()
	{
		int waterCount = _waterContacts.Count;
		_waterContacts.RemoveAll(IsLost);
		int removedGround = _groundContacts.RemoveAll(IsLost);
		if (waterCount > 0 && _waterContacts.Count == 0)
		{
			OnWater(false);
			OnWaterExit();
		}
		else if (removedGround > 0)
		{
			UpdateGrounded();
		}
	}

	private static bool IsLost(Collider contact)
	{
		return contact == null || !contact.enabled || !contact.gameObject.activeInHierarchy;
	}

	private static bool IsWater(Collider other)
	{
		return other.gameObject.layer == LayerMask.NameToLayer("Water");
	}

	/// <summary>
	/// Grounded while any water or ground contact remains; losing the last one puts the boat in
	/// the air.
	/// </summary>
	private void UpdateGrounded()
	{
		bool wasGrounded = isGrounded;
		isGrounded = _waterContacts.Count > 0 || _groundContacts.Count > 0;
		if (wasGrounded && !isGrounded)
			onAir = true;
	}

	/// <summary>
	/// Called on each new ground contact; onMovable tells a moving obstacle from fixed ground.
	/// </summary>
	protected virtual void IsGrounded(bool onMovable)
	{
		UpdateGrounded();
	}

	/// <summary>
	/// Called with true on each new water contact, and with false when the last one ends.
	/// </summary>
	protected virtual void OnWater(bool onWater)
	{
		UpdateGrounded();
	}

	/// <summary>
	/// Called after OnWater(false), when the boat has left the water.
	/// </summary>
	protected virtual void OnWaterExit()
	{
	}

	#endregion

	#region Speed

	/// <summary>
	/// One sample per physics step of the distance moved along z, the river's direction; samples
	/// older than speedSampleDuration fall out of the average.
	/// </summary>
	private void SampleSpeed()
	{
		float z = transform.position.z;
		SamplePoint sample = new SamplePoint(z - _lastSampleZ, Time.fixedDeltaTime);
		_lastSampleZ = z;
		_samples.Enqueue(sample);
		_sampledDistance += sample.positionDelta;
		_sampledTime += sample.timeDelta;

		while (_samples.Count > 1 && _sampledTime - _samples.Peek().timeDelta >= speedSampleDuration)
		{
			SamplePoint old = _samples.Dequeue();
			_sampledDistance -= old.positionDelta;
			_sampledTime -= old.timeDelta;
		}

		averageSpeed = _sampledTime > 0 ? _sampledDistance / _sampledTime : 0;
		currentSpeedTier = 0;
		if (speedTiers != null && speedTiers.Count > 0)
			currentSpeedTier = speedTiers.IndexOf(SpeedTier.TierForValue(speedTiers, averageSpeed));
	}

	private void ResetSpeedSamples()
	{
		_samples.Clear();
		_sampledDistance = 0;
		_sampledTime = 0;
		_lastSampleZ = transform.position.z;
		averageSpeed = 0;
		currentSpeedTier = 0;
	}

	/// <summary>
	/// The rowing force: the skin's own plus what power-ups add.
	/// </summary>
	public float GetForce()
	{
		return _rowingForce + _additionalSpeed;
	}

	#endregion

	#region Damage

	public override bool CanTakeDamage()
	{
		return isAlive;
	}

	/// <summary>
	/// Any hit with force kills: the boat has no health to wear down.
	/// </summary>
	public override void TakeDamage(float damage)
	{
		if (damage > 0 && CanTakeDamage())
			Die();
	}

	public override void Bump(Vector3 direction, ForceMode mode = ForceMode.Force)
	{
		rigidBody.AddForce(direction, mode);
		base.Bump(direction, mode);
	}

	/// <summary>
	/// Stops rowing, lets every detachable part and the rower fall away as ragdolls, then raises
	/// Died.
	/// </summary>
	public virtual void Die()
	{
		isAlive = false;
		canRow = false;

		bool rowerDetached = false;
		if (detachables != null)
		{
			foreach (Detachable detachable in detachables)
			{
				if (detachable == null)
					continue;
				detachable.Detach();
				rowerDetached |= detachable == rower;
			}
		}
		if (!rowerDetached && rower != null)
			rower.Detach();

		RaiseDied();
	}

	#endregion

	#region Run

	/// <summary>
	/// Puts the boat back together for a new run: parts reattached (which also picks up the parts
	/// of a newly placed skin), alive, not rowing until DidStart, speed samples cleared. Runs right
	/// after the boat is made, before its Start.
	/// </summary>
	public virtual void Reload()
	{
		if (rigidBody == null)
			rigidBody = GetComponent<Rigidbody>();
		if (rower == null)
			rower = GetComponentInChildren<Ragdoller>();
		if (deathBody == null && rower != null)
			deathBody = rower.root;
		if (detachables == null || detachables.Length == 0)
			GetAllChildDetachables();
		if (boatRoot == null)
			boatRoot = transform;
		if (collector == null)
			collector = GetComponentInChildren<CoinCollector>();
		animator = rower != null ? rower.GetComponent<Animator>() : GetComponentInChildren<Animator>();

		bool rowerReattached = false;
		foreach (Detachable detachable in detachables)
		{
			if (detachable == null)
				continue;
			detachable.Reattach();
			rowerReattached |= detachable == rower;
		}
		if (!rowerReattached && rower != null)
			rower.Reattach();

		isAlive = true;
		canRow = false;
		onAir = false;
		ResetSpeedSamples();
	}

	/// <summary>
	/// The run has begun: the rower starts rowing.
	/// </summary>
	public void DidStart()
	{
		canRow = true;
	}

	public virtual void AssignSkinStats(SkinStats stats)
	{
		_rowingForce = stats.speed;
	}

	/// <summary>
	/// Called before the boat's GameObject is destroyed: stops its power-ups and brings the parts
	/// it shed on death back under it, so they go with it.
	/// </summary>
	public virtual void Destroy()
	{
		ClearPowerups();
		if (detachables == null)
			return;
		foreach (Detachable detachable in detachables)
		{
			if (detachable != null && detachable.removeFromParents != null)
				detachable.ReturnToParent();
		}
	}

	public virtual void GetAllChildDetachables()
	{
		detachables = GetComponentsInChildren<Detachable>();
	}

	public void SetTriggerAnimation(string key)
	{
		if (animator != null)
			animator.SetTrigger(key);
	}

	public Vector3 CenterOfMass()
	{
		return rigidBody.position;
	}

	#endregion

	#region Powerups

	public void AddPowerup(PowerupEffect effect)
	{
		_powerups.Add(effect);
		effect.StartEffect(this);
	}

	/// <summary>
	/// Stops and removes every power-up still running on the boat.
	/// </summary>
	public void ClearPowerups()
	{
		foreach (PowerupEffect effect in _powerups.ToArray())
		{
			if (effect != null)
			{
				effect.StopEffect(this);
				Destroy(effect);
			}
		}
		_powerups.Clear();
	}

	/// <summary>
	/// An effect reports itself running, so ClearPowerups stops it.
	/// </summary>
	public void ActivatePowerupEffect(PowerupEffect effect)
	{
		if (!_powerups.Contains(effect))
			_powerups.Add(effect);
	}

	/// <summary>
	/// An effect reports itself stopped, so ClearPowerups leaves it alone.
	/// </summary>
	public void DeactivatePowerupEffect(PowerupEffect effect)
	{
		_powerups.Remove(effect);
	}

	#endregion
}
