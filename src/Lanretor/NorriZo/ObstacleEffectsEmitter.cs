/*
 * Spawns pooled visual effects when this object's obstacle hits the boat. It listens to the
 * Obstacle's Collided event, remembers the latest contact, part and collision, and subscribes to
 * the boat's Died event so that death effects are placed from that remembered hit. Each effect
 * config is filtered by obstacle type, subtype, part type and collision direction, spawned through
 * ObjectRecycler, positioned, and its particle system played for a fixed time. A coroutine then
 * stops emission, detaches the object and returns it to the recycler, while _activeParticleSystems
 * keeps one system from being started twice at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Recycler;
using Daldedor.MapGeneration;
using System.Linq;
using UniversalEvents;
using Lanretor.Events;

namespace Lanretor.NorriZo
{
	public class ObstacleEffectsEmitter : BaseBehaviour
	{
		/// <summary>
		/// Squared relative speed, so 1 means a speed above 1 unit per second, compared without a
		/// square root.
		/// </summary>
		private const float MIN_SQR_MAGNITUDE_FOR_IMPACT = 1f;
		private const float EFFECT_INTERVAL = .1f;

		[SerializeField] private Obstacle _obstacle;

		public float deathEffectsDuration = 5;
		public float impactEffectsDuration = 5;
		public float bumpEffectsDuration = 1;

		public List<ObstacleEffectConfig> deathEffects;
		public List<ObstacleEffectConfig> impactEffects;
		public List<ObstacleEffectConfig> bumpEffects;

		private float _lastImpactTime = 0;
		private float _lastBumpTime = 0;

		private ContactPoint _lastContactPoint;
		private CollisionForwarder _lastCollidedPart;
		private Collision _lastCollision;

		/// <summary>
		/// Particle systems currently playing under this emitter's control; membership decides
		/// whether start, stop and decommission act.
		/// </summary>
		private HashSet<ParticleSystem> _activeParticleSystems;



		public Obstacle Obstacle
		{
			get { return _obstacle; }
		}

		


		#region Unity Lifecycle Methods

		private void Awake ()
		{
			if (_obstacle == null)
			{
				// GetComponentInParent also checks this object, so the Obstacle may sit here or on
				// any ancestor.
				_obstacle = GetComponentInParent<Obstacle>();
			}

			if (_obstacle == null)
			{
				Debug.LogError("Obstacle Effects Emitter requires an Obstacle component in its GameObject or its parent/s in the hierarchy.");
				return;
			}
		}

		private void Start ()
		{
			if (_obstacle != null)
			{
				// Set up only when an Obstacle exists; without one no handler is registered and
				// none of the particle code runs.
				_activeParticleSystems = new HashSet<ParticleSystem>();
				
				_obstacle.Collided += ObstacleCollidedEventHandler;
			}
		}



		#endregion
		#region Obstacle Event Handlers

		private void ObstacleCollidedEventHandler (Obstacle obstacle, CollisionForwarder part, Collision collision)
		{
			// The boat may be the collider itself or be reached through a CharacterCollider's
			// damageable.
			Boat boat = collision.collider.GetComponent<Boat>();
			if (boat == null)
			{

				CharacterCollider colider = collision.collider.GetComponent<CharacterCollider>();
				if (colider != null)
				{
					boat = (Boat)colider.damageable;
				}
			}

			if (boat == null)
			{
				// This collision is irrelevant
				return;
			}



			// Remembered for the death handler, which runs later and places effects from this most
			// recent hit.
			_lastContactPoint = collision.contacts[0];
			_lastCollidedPart = part;
			_lastCollision = collision;

			// A live boat gets its Died and Bumped events subscribed, so effects follow from what
			// the hit causes.
			if (boat.isAlive)
			{
				boat.Died += BoatDiedEventHandler;
				boat.Bumped += BoatBumpedEventHandler;
			}
			else
			{
				if (impactEffects == null || impactEffects.Count < 1)
				{
					// No effects for impacts.
					return; 
				}
				
				// Check if the impact is strong enough for an impact effect.
				if (collision.relativeVelocity.sqrMagnitude > MIN_SQR_MAGNITUDE_FOR_IMPACT)
				{
					foreach (ObstacleEffectConfig impactEffect in impactEffects)
					{
					}
				}
			}
		}

		private void BoatBumpedEventHandler (object sender, Vector3 direction)
		{
			if (bumpEffects == null || bumpEffects.Count < 1)
			{
				return;
			}
		}

		private void BoatDiedEventHandler(object sender)
		{
			if (deathEffects == null || deathEffects.Count < 1)
			{
				// No effects for deaths.
				return;
			}

			Boat boat = (Boat) sender;
			// Unsubscribes itself so one death plays its effects once from this emitter.
			boat.Died -= BoatDiedEventHandler;

		
			/*** Play Death Effects
			 */
			foreach (ObstacleEffectConfig deathEffect in deathEffects)
			{
				// Check if we should play this effect.
				if (ShouldPlayEffect(_obstacle.Type, _obstacle.Subtype, _lastCollidedPart.PartType, deathEffect))
				{
					
					// Spawn death effect.
					GameObject effect = SpawnEffect(deathEffect.effectKey);
					// Placement reads the remembered contact and part, so it relies on the
					// collision handler having stored them.
					PlaceEffect(effect, deathEffect);

					// Start particles
					ParticleSystem particleSystem = effect.GetComponent<ParticleSystem>();
					// Only a ParticleSystem on the effect's root object is started and tracked.
					StartEmittingParticles(particleSystem, deathEffectsDuration);
				}
			}
		}

		#endregion
		#region Effects


		private GameObject SpawnEffect (string effectKey)
		{
			return ObjectRecycler.Instance.Spawn(effectKey);
		}

		private void DespawnEffect (GameObject effectObject)
		{
			ObjectRecycler.Instance.Despawn(effectObject);
		}

		


		private float Truncate(float value, int digits) 
		{
			double mult = Math.Pow(10.0, digits);
			return (float)(Math.Truncate( mult * value ) / mult);
		}


		/// <summary>
		/// All filter groups must pass, and null or empty groups pass. InList requires the value to
		/// be listed and NotInList rejects a listed value, so several filters in one group combine
		/// as AND.
		/// </summary>
		private bool ShouldPlayEffect (ObstacleType type, ObstacleSubtype subtype, ObstaclePartType partType, ObstacleEffectConfig effectConfig)
		{
			// Type filters
			if (effectConfig.typeFilters != null && effectConfig.typeFilters.Count > 0)
			{
				foreach (ObstacleEffectTypeFilter typeFilter in effectConfig.typeFilters)
				{
					if (typeFilter.style == ObstacleEffectTypeFilterStyle.InList)
					{
						if (!typeFilter.types.Contains(type)) { return false; }
					}
					else if (typeFilter.style == ObstacleEffectTypeFilterStyle.NotInList)
					{
						if (typeFilter.types.Contains(type)) { return false; }
					}
				}
			}


			if (effectConfig.subtypeFilters != null && effectConfig.subtypeFilters.Count > 0)
			{
				foreach (ObstacleEffectSubtypeFilter typeFilter in effectConfig.subtypeFilters)
				{
					if (typeFilter.style == ObstacleEffectTypeFilterStyle.InList)
					{
						if (!typeFilter.types.Contains(subtype)) { return false; }
					}
					else if (typeFilter.style == ObstacleEffectTypeFilterStyle.NotInList)
					{
						if (typeFilter.types.Contains(subtype)) { return false; }
					}
				}
			}


			if (effectConfig.partTypeFilters != null && effectConfig.partTypeFilters.Count > 0)
			{
				foreach (ObstacleEffectPartTypeFilter typeFilter in effectConfig.partTypeFilters)
				{
					if (typeFilter.style == ObstacleEffectTypeFilterStyle.InList)
					{
						if (!typeFilter.types.Contains(partType)) { return false; }
					}
					else if (typeFilter.style == ObstacleEffectTypeFilterStyle.NotInList)
					{
						if (typeFilter.types.Contains(partType)) { return false; }
					}
				}
			}


			// Direction/angle of collision filters
			if (effectConfig.directionFilters != null && effectConfig.directionFilters.Count > 0)
			{
				// Direction is the normalized relative velocity, with each component scaled by 10
				// and truncated toward zero: x = 0.73 becomes 7 and -0.35 becomes -3.
				Vector3 direction = _lastCollision.relativeVelocity.normalized;
				int x = (int)(direction.x * 10);
				int y = (int)(direction.y * 10);
				int z = (int)(direction.z * 10);


				foreach (ObstacleEffectDirectionFilter directionFilter in effectConfig.directionFilters)
				{
					float directionComponent = 0;
					// Filter values are scaled the same way, so 0.5 becomes 5 and a GreaterThan
					// filter on x passes 7. An axis other than X, Y or Z leaves the component at
					// 0.
					int checkValue = (int)(directionFilter.value * 10);


					if (directionFilter.axis == ObstacleEffectDirectionFilterAxis.X)
					{
						directionComponent = x;
					}
					else if (directionFilter.axis == ObstacleEffectDirectionFilterAxis.Y)
					{
						directionComponent = y;
					}
					else if (directionFilter.axis == ObstacleEffectDirectionFilterAxis.Z)
					{
						directionComponent = z;
					}


					if (directionFilter.style == ObstacleEffectValueFilterStyle.EqualTo)
					{
						if (directionComponent != checkValue) { return false; }
					}
					else if (directionFilter.style == ObstacleEffectValueFilterStyle.LessThan)
					{
						if (directionComponent >= checkValue) { return false; }
					}
					else if (directionFilter.style == ObstacleEffectValueFilterStyle.LessThanOrEqualTo)
					{
						if (directionComponent > checkValue) { return false; }
					}
					else if (directionFilter.style == ObstacleEffectValueFilterStyle.GreaterThan)
					{
						if (directionComponent <= checkValue) { return false; }
					}
					else if (directionFilter.style == ObstacleEffectValueFilterStyle.GreaterThanOrEqualTo)
					{
						if (directionComponent < checkValue) { return false; }
					}
				}
			}


			return true;
		}

		private void PlaceEffect (GameObject effectObject, ObstacleEffectConfig effectConfig)
		{
			if (effectConfig.placement == ObstacleEffectPlacement.Impact)
			{
				// Impact placement turns the effect to face into the surface, against the contact
				// normal.
				effectObject.transform.forward = -_lastContactPoint.normal;
			}

			// Offsets are added in world space, either to the contact point or to the hit part's
			// position.
			if (effectConfig.offsetDirection == ObstacleEffectOffsetDirection.Impact)
			{
				effectObject.transform.position = _lastContactPoint.point + effectConfig.offset;
			}
			else
			{
				effectObject.transform.position = _lastCollidedPart.gameObject.transform.position + effectConfig.offset;
			}
		}

		#endregion
		#region Particle System Emission

		IEnumerator DecomissionParticleSystem (ParticleSystem system, float duration)
		{
			yield return new WaitForSeconds(duration);


			// Skips systems already stopped elsewhere, or any system when no set exists, so one
			// system is not despawned twice.
			if (_activeParticleSystems == null || !_activeParticleSystems.Contains(system))
			{
				yield break;
			}

			StopEmittingParticles(system);

			// Detach particle system effect object from parenthood.
			system.transform.parent = null;


			// Hands the effect back to ObjectRecycler once its duration has passed.
			DespawnEffect(system.gameObject);
		}



		private bool StartEmittingParticles(ParticleSystem system, float duration)
		{
			if (system == null)
			{
				return false;
			}

			// A system already tracked keeps its current run and timer, and the call returns
			// false.
			if (_activeParticleSystems.Contains(system))
			{
				return false;
			}

			// A system playing outside this tracking is stopped and cleared so it restarts from
			// empty.
			if (system.isPlaying)
			{
				system.Stop();
				system.Clear();
			}

			_activeParticleSystems.Add(system);
			
			// Play particles.
			system.Play();
			// The decommission coroutine owns the lifetime from here; the returned task is not
			// kept.
			Task decomission = ScheduleTask(DecomissionParticleSystem(system, duration));
			return true;
		}

		private bool StopEmittingParticles(ParticleSystem system)
		{
			if (system == null)
			{
				return false;
			}


			if (!_activeParticleSystems.Contains(system))
			{
				return false;
			}

			
			_activeParticleSystems.Remove(system);
			if (system.isPlaying)
			{

				// Stops emitting only, letting live particles finish; returns true only if the
				// system was still playing.
				system.Stop(true, ParticleSystemStopBehavior.StopEmitting);

				return true;
			}
			else
			{
				return false;
			}
		}
	
		#endregion
	}
}
