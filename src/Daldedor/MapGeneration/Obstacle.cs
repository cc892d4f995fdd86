/*
 * Turns collisions reported by an obstacle's CollisionForwarder parts into damage or a sideways
 * bump on the Damageable that was hit. Start subscribes to every forwarder and OnDestroy
 * unsubscribes, so each part's collision reaches CollidedEventHandler. That handler first
 * rebroadcasts the collision through Collided, then applies the impact rules. Damage scales with
 * the collision's relative speed, and the obstacle type is recorded as the run's failure reason
 * before it is applied.
 */
using System;
using UnityEngine;
using Stats;
using UniversalEvents;
using Lanretor.Events;

namespace Daldedor.MapGeneration
{
    public class Obstacle : MonoBehaviour
    {
        private Action<Obstacle, CollisionForwarder, Collision> _collided;
        [SerializeField] private ObstacleType _type = ObstacleType.Stationary;
        [SerializeField] private ObstacleSubtype _subType;
        [SerializeField] private LevelArea _area;
        public float damageMultiplier = 1;
        public bool canBump = true;
        [SerializeField]private bool useStatTrigger;
        [SerializeField]private StatTriggers statTrigger;

        public CollisionForwarder[] forwarders;
        public float lastHitTime;
        public float lastHitSpacing = 0.1f;

        public ObstacleType Type
        {
            get { return _type; }
        }

        public ObstacleSubtype Subtype
        {
            get { return _subType; }
        }

        public LevelArea Area
        {
            get { return _area; }
        }

        public event Action<Obstacle, CollisionForwarder, Collision> Collided
        {
            add
            {
                _collided -= value;
                _collided += value;
            }
            remove
            {
                _collided -= value;
            }
        }


        protected virtual void Start()
        {
            if (forwarders.Length > 0)
            {
                foreach (CollisionForwarder forwarder in forwarders)
                {
                    forwarder.Collided += CollidedEventHandler;
                }
            }
        }

        private void OnDestroy()
        {
            if (forwarders.Length > 0)
            {
                foreach (CollisionForwarder forwarder in forwarders)
                {
                    // Skips forwarders already destroyed along with this obstacle.
                    if (forwarder != null)
                    {
                        forwarder.Collided -= CollidedEventHandler;
                    }
                }
            }
        }

        public virtual void CollidedEventHandler(CollisionForwarder part, Collision collision)
        {
            // Listeners hear every collision, including ones that cause no damage.
            if (_collided != null)
            {
                _collided(this, part, collision);
            }

            ContactPoint contactPoint = collision.contacts[0];

            // The hit collider may carry the Damageable itself or a CharacterCollider that points
            // at it.
            Damageable damageable = collision.collider.GetComponent<Damageable>();
            if (damageable == null)
            {

                CharacterCollider colider = collision.collider.GetComponent<CharacterCollider>();
                if (colider != null)
                {
                    damageable = colider.damageable;
                }
            }
            if (damageable != null && damageable.CanTakeDamage())
            {

                if(useStatTrigger){
                    StatManager.Instance.Trigger(statTrigger, 1);
                }
                
                if(canBump){
                    // Uses the negated contact normal. If the absolute dot with the x axis is
                    // below 0.8 (more than about 37 degrees off it), the hit is not sideways and
                    // deals damage; a normal of (0,0,1) gives 0 and damages.
                    var impactDirection = contactPoint.normal * -1;
                    var dot = Vector3.Dot(impactDirection, Vector3.left);
                    var abs = Mathf.Abs(dot);
                    if(abs < .8f){
                        GameDataManager.Instance.currentRunData.SetFailureReasonFromObstacleType(_type);
                        damageable.TakeDamage(damageMultiplier * collision.relativeVelocity.magnitude);
                        return;
                    }

                    // A sideways hit bumps only when it is also not along the damaged object's own
                    // forward axis; otherwise it falls through to damage below.
                    var forwardDot = Vector3.Dot(impactDirection, damageable.transform.forward);
                    var forwardAbs = Mathf.Abs(forwardDot);
                    if(forwardAbs < .8f){
                        // Bumps are throttled to one per lastHitSpacing seconds; a throttled hit
                        // still returns and deals no damage.
                        if(lastHitTime + lastHitSpacing < Time.time){
                            // Pushes along the impact direction with a velocity change of 1.5,
                            // ignoring mass.
                            damageable.Bump(impactDirection * 1.5f, ForceMode.VelocityChange);
							DidBump();
							lastHitTime = Time.time;
                        }
                        return;
                    } 

                    GameDataManager.Instance.currentRunData.SetFailureReasonFromObstacleType(_type);
                    // For example, multiplier 1 and a relative speed of 3 deal 3 damage.
                    damageable.TakeDamage(damageMultiplier * collision.relativeVelocity.magnitude);
                } else {
                    GameDataManager.Instance.currentRunData.SetFailureReasonFromObstacleType(_type);
                    damageable.TakeDamage(damageMultiplier * collision.relativeVelocity.magnitude);
                }
            }
        }

		void DidBump()
		{
			EventManager.Instance.TriggerEvent(new BumpEvent(BumpEvent.BumpType.SideBump));
		}
	}
}
