/*
 * Spawns and places pooled particle effects on a river surface: paddle splashes reused per
 * splasher, one-shot impact splashes that despawn after their duration, and bubble and ripple
 * effects that track a moving object. Each effect takes its x and z from the caller and a fixed y
 * from one of the public height fields. Follow effects are keyed by a caller identifier plus a
 * suffix. Each effect's particle system and its follow Task sit in two dictionaries under the same
 * key, so Start and Stop calls for one identifier must be paired. Start must run before any emit
 * call, because it creates the dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Audio;
using Lanretor.Recycler;
using Lanretor.Util;

namespace Lanretor.NorriZo
{
    public class RiverEffectsEmitter : BaseBehaviour
    {
        private const float EFFECT_INTERVAL = 0.1f;

        public string impactSplashEffectKey = "ForestWaterSplashEffect";
        public string bubblesEffectKey = "ForestWaterBubblesEffect";
        public string ripplesEffectKey = "ForestWaterRipplesEffect";
        public string paddleSplashEffectKey = "PaddleSplashSmallEffect";

        public float impactSplashYPosition;
        public float paddleSplashYPosition = 0.1f;
        public float ripplesSurfaceYPosition = 0.1f;

        /// <summary>
        /// One particle system per splashing object, spawned on first use and not released by this
        /// class.
        /// </summary>
        private Dictionary<GameObject, ParticleSystem> _activePaddleSplashEffects;
        /// <summary>
        /// Both dictionaries are keyed by identifier plus "_bubbles" or "_ripples"; the task entry
        /// holds the per-frame follow coroutine for the effect stored under the same key.
        /// </summary>
        private Dictionary<string, ParticleSystem> _activeFollowEffects;
        private Dictionary<string, Task> _activeFollowTasks;

        private Collider _collider;


        private void Start()
        {
            _activePaddleSplashEffects = new Dictionary<GameObject, ParticleSystem>();
            _activeFollowEffects = new Dictionary<string, ParticleSystem>();
            _activeFollowTasks = new Dictionary<string, Task>();

            _collider = GetComponent<Collider>();
            gameObject.layer = 25;
        }

        // Paddle Splash

        public void EmitPaddleSplashEffect(GameObject splasher, Vector3 position)
        {
            // The first call for a splasher spawns its effect, and later calls move and replay
            // that same system. For example, position (3, -1.2, 5) with paddleSplashYPosition 0.1
            // plays at (3, 0.1, 5).
            ParticleSystem splashEffect;
            Vector3 effectPosition = position;
            effectPosition.y = paddleSplashYPosition;
            if(!_activePaddleSplashEffects.TryGetValue(splasher, out splashEffect))
            {
                GameObject splashEffectObject = ObjectRecycler.Instance.Spawn(paddleSplashEffectKey);
                splashEffect = splashEffectObject.GetComponent<ParticleSystem>();
                _activePaddleSplashEffects.Add(splasher, splashEffect);
            }

            splashEffect.transform.position = effectPosition;
            splashEffect.Play();
        }


        // Impact Splash

        /// <summary>
        /// Emits a splash
        /// </summary>
        /// <param name="playAudio">Do a just the effect, or do you want audio for it too?</param>
        public void EmitImpactSplashEffect(GameObject splasher, Vector3 position, bool playAudio)
        {
            // Each call spawns a fresh effect, so overlapping impacts each get their own system.
            GameObject splashEffectObject = ObjectRecycler.Instance.Spawn(impactSplashEffectKey);
            ParticleSystem splashEffect = splashEffectObject.GetComponent<ParticleSystem>();

            Vector3 effectPosition = position;
            effectPosition.y = impactSplashYPosition;
            splashEffect.transform.position = effectPosition;

            splashEffect.Play();

            // The system goes back to the pool once its main duration has elapsed.
            Task splashEffectTask = ScheduleTask(DecomissionParticleSystem(splashEffect, splashEffect.main.duration));

            if (playAudio)
            {
                AudioManager.Instance.PlaySFX(AudioId.WaterSplash);
            }
        }
        /// <summary>
        /// Waits the given seconds, stops emission, detaches the object from any parent, then
        /// despawns it.
        /// </summary>
        private IEnumerator DecomissionParticleSystem(ParticleSystem system, float duration)
        {
            yield return new WaitForSeconds(duration);

            system.Stop();
            system.transform.parent = null;
            DespawnEffect(system.gameObject);

        }

        private GameObject SpawnEffect(string effectKey)
        {
            return ObjectRecycler.Instance.Spawn(effectKey);
        }

        private void DespawnEffect(GameObject effectObject)
        {
            ObjectRecycler.Instance.Despawn(effectObject);
        }

        // Underwater Effects

        public void StartEmittingUnderwaterEffects(GameObject sourceObject, string identifier)
        {
            // Bubbles and ripples start under separate suffixed keys, so one identifier owns one
            // of each.
            StartEmittingBubbleEffects(sourceObject, identifier);
            StartEmittingRippleEffects(sourceObject, identifier);
        }

        public void StopEmittingUnderwaterEffects(string identifier)
        {
            StopEmittingBubbleEffects(identifier);
            StopEmittingRippleEffects(identifier);
        }

        // Bubble Effects

        public void StartEmittingBubbleEffects(GameObject sourceObject, string identifier)
        {           
            // Dictionary.Add throws on an existing key, so each identifier may have only one
            // active bubble effect; call StopEmittingBubbleEffects before starting it again.
            string bubbleIdentifier = identifier + "_bubbles";

            GameObject bubbleEffectObject = ObjectRecycler.Instance.Spawn(bubblesEffectKey);
            ParticleSystem bubbleEffect = bubbleEffectObject.GetComponent<ParticleSystem>();

            _activeFollowEffects.Add(bubbleIdentifier, bubbleEffect);
            // Bubbles follow at ripplesSurfaceYPosition, the same height the ripples use.
            Task followBubbleEffectTask = ScheduleTask(FollowObjectOnSurfaceRoutine(bubbleEffectObject, sourceObject, ripplesSurfaceYPosition));
            _activeFollowTasks.Add(bubbleIdentifier, followBubbleEffectTask);

            bubbleEffect.Play();
        }

        public void StartEmittingRippleEffects(GameObject sourceObject, string identifier)
        {
            // Same key rule as the bubbles: one active ripple effect per identifier.
            string rippleIdentifier = identifier + "_ripples";

            GameObject rippleEffectObject = ObjectRecycler.Instance.Spawn(ripplesEffectKey);
            ParticleSystem rippleEffect = rippleEffectObject.GetComponent<ParticleSystem>();

            _activeFollowEffects.Add(rippleIdentifier, rippleEffect);
            Task followRippleEffectTask = ScheduleTask(FollowObjectOnSurfaceRoutine(rippleEffectObject, sourceObject, ripplesSurfaceYPosition));
            _activeFollowTasks.Add(rippleIdentifier, followRippleEffectTask);

            rippleEffect.Play();
        }

        public void StopEmittingBubbleEffects(string identifier)
        {
            // Either lookup may miss, and that half then does nothing, so stopping an identifier
            // that was never started is a no-op. The follow task ends before the despawn, so the
            // pooled object is no longer repositioned.
            string bubbleIdentifier = identifier + "_bubbles";

            Task followBubbleEffectTask;
            if(_activeFollowTasks.TryGetValue(bubbleIdentifier, out followBubbleEffectTask))
            {
                followBubbleEffectTask.Stop();
                _activeFollowTasks.Remove(bubbleIdentifier);
            }

            ParticleSystem bubbleEffect;
            if(_activeFollowEffects.TryGetValue(bubbleIdentifier, out bubbleEffect))
            {
                bubbleEffect.Stop();
                ObjectRecycler.Instance.Despawn(bubbleEffect.gameObject);
                _activeFollowEffects.Remove(bubbleIdentifier);
            }
        }

        public void StopEmittingRippleEffects(string identifier)
        {
            // Mirrors StopEmittingBubbleEffects for the ripple key.
            string rippleIdentifier = identifier + "_ripples";

            Task followRippleEffectTask;
            if (_activeFollowTasks.TryGetValue(rippleIdentifier, out followRippleEffectTask))
            {
                followRippleEffectTask.Stop();
                _activeFollowTasks.Remove(rippleIdentifier);
            }

            ParticleSystem rippleEffect;
            if (_activeFollowEffects.TryGetValue(rippleIdentifier, out rippleEffect))
            {
                rippleEffect.Stop();
                ObjectRecycler.Instance.Despawn(rippleEffect.gameObject);
                _activeFollowEffects.Remove(rippleIdentifier);
            }
        }

        // Follow Objects

        private IEnumerator FollowObjectOnSurfaceRoutine(GameObject follower, GameObject followed, float surfaceHeight)
        {
            // Runs once per frame until its Task is stopped; nothing ends the loop from inside.
            while (true)
            {
                FollowObjectOnSurface(follower, followed, surfaceHeight);
                yield return null;
            }
        }

        private void FollowObjectOnSurface(GameObject follower, GameObject followed, float surfaceHeight)
        {
            // Keeps the followed object's x and z and pins y to the surface height, so (2, -0.8,
            // 7) at height 0.1 becomes (2, 0.1, 7).
            Vector3 position = followed.transform.position;
            position.y = surfaceHeight;
            follower.transform.position = position;
        }
    }
}
