/*
 * Speed boost effect. On start it notifies the boat, raises the boat's AdditionalSpeed by
 * additionalSpeed and spawns a pooled group of four particle systems, reparenting three of them to
 * the boat and the speed lines to the main camera. On stop it reverses the speed change, moves all
 * four back under the group, returns the group to the pool and clears the references.
 */
using UnityEngine;
using Lanretor.Recycler;
using Common.Audio;

namespace Daldedor.Powerups
{
    public class SpeedBoostEffect : PowerupEffect
    {
        /// <summary>
        /// Pool key used unless the serialized _effectsKey is changed.
        /// </summary>
        private const string DEFAULT_EFFECTS_RECYCLABLES_KEY = "SpeedBoostPowerupEffects";

        [SerializeField] private string _effectsKey = DEFAULT_EFFECTS_RECYCLABLES_KEY;

        public float additionalSpeed = 100.0f;

        private ParticleGroup _effects;
        private ParticleSystem _whiteSmokeAuraEffect;
        private ParticleSystem _yellowBitsAuraEffect;
        private ParticleSystem _yellowBurstAuraEffect;
        private ParticleSystem _speedLinesEffect;

        public SpeedBoostEffect()
        {
            type = PowerupType.SpeedBoost;
        }

        public string EffectsKey { get { return _effectsKey; } }

        public override void StartEffect(Boat boat)
        {
            base.StartEffect(boat);

            boat.ActivatePowerupEffect(this);

            // Speed is added here and later subtracted by the same amount, so effects stack. Two
            // boosts of 100 give +200, and each stop removes only its own 100.
            boat.AdditionalSpeed += additionalSpeed;

            AudioManager.Instance.PlaySFX(AudioId.PowerUpBooster);

            GameObject effects = ObjectRecycler.Instance.Spawn(_effectsKey);
            _effects = effects.GetComponent<ParticleGroup>();

            // The group must hold at least four systems in the order smoke aura, bits aura, burst
            // aura, speed lines; otherwise the speed change still applies but nothing plays.
            if (_effects.particles == null || _effects.particles.Length < 4)
            {
                Debug.LogError("Found less than expected particles in the speed boost effect particle system.");
                return;
            }

            _whiteSmokeAuraEffect = _effects.particles[0];
            _yellowBitsAuraEffect = _effects.particles[1];
            _yellowBurstAuraEffect = _effects.particles[2];
            _speedLinesEffect = _effects.particles[3];

            _whiteSmokeAuraEffect.transform.SetParent(boat.transform, false);
            _yellowBitsAuraEffect.transform.SetParent(boat.transform, false);
            _yellowBurstAuraEffect.transform.SetParent(boat.transform, false);
            // The speed lines follow the camera rather than the boat. Passing false keeps each
            // system's local offset under its new parent.
            _speedLinesEffect.transform.SetParent(Camera.main.transform, false);

            _effects.Play();
        }

        public override void StopEffect(Boat boat)
        {
            base.StopEffect(boat);

            boat.DeactivatePowerupEffect(this);
            boat.AdditionalSpeed -= additionalSpeed;

            if (_effects == null)
            {
                Debug.LogError("Unexpectedly wasn't able to find the effects for the speed boost powerup.");
                return;
            }

            _effects.Stop();
            // Each system is moved back under the group before despawning, so the pooled object is
            // complete when it is spawned again.
            _whiteSmokeAuraEffect.transform.SetParent(_effects.transform, false);
            _yellowBitsAuraEffect.transform.SetParent(_effects.transform, false);
            _yellowBurstAuraEffect.transform.SetParent(_effects.transform, false);
            _speedLinesEffect.transform.SetParent(_effects.transform, false);

            ObjectRecycler.Instance.Despawn(_effects.gameObject);
            _effects = null;
            _whiteSmokeAuraEffect = null;
            _yellowBitsAuraEffect = null;
            _yellowBurstAuraEffect = null;
            _speedLinesEffect = null;
        }

        protected override void Update()
        {
            base.Update();
        }
    }
}
