/*
 * Runs the coin magnet powerup. StartEffect registers with the boat and finds the CoinCollector
 * among the boat's children. It then enables the collector's magnet at a uniform scale, plays a
 * sound and spawns a recycled particle group, whose first particle system is moved onto the boat.
 * StopEffect undoes this and clears its references, and it uses the collector found in
 * StartEffect, so StartEffect must run first.
 */
using UnityEngine;
using Common.Audio;
using Common.Maps;
using Common.VisualDebugging;
using DG.Tweening;
using EvnoZo;
using Lanretor.GameData;
using Lanretor.Recycler;

namespace Daldedor.Powerups
{
    public class CoinMagnetEffect : PowerupEffect
    {
        const string DEFAULT_EFFECTS_RECYCLABLES_KEY = "CoinMagnetPowerupEffects";
        public CoinCollector collector;
        public float magnetScale;

        private ParticleGroup _effects;
        private ParticleSystem _magnetEffect;

        /// <summary>
        /// Serialized so the recycler key can be changed per instance in the inspector.
        /// </summary>
        [SerializeField]
        private string _effectsKey = DEFAULT_EFFECTS_RECYCLABLES_KEY;

        public CoinMagnetEffect()
        {
            this.type = PowerupType.CoinMagnet;
        }

        public string EffectsKey
        {
            get { return this._effectsKey; }
        }

        public override void StartEffect(Boat boat)
        {
            base.StartEffect(boat);
            boat.ActivatePowerupEffect(this);
            this.collector = boat.GetComponentInChildren<CoinCollector>();
            // Uses one value on every axis, so a magnetScale of 3 gives a scale of (3, 3, 3).
            this.collector.ActivateMagnetPowerup(new Vector3(magnetScale, magnetScale, magnetScale));
            AudioManager.Instance.PlaySFX(AudioId.PowerUpMagnet);

            var effectsObject = ObjectRecycler.Instance.Spawn(this._effectsKey);
            this._effects = effectsObject.GetComponent<ParticleGroup>();

            if (_effects.particles == null || _effects.particles.Length < 1)
            {
                Debug.LogError("Found less than expected particles in the speed boost effect particle system.");
                return;
            }

            this._magnetEffect = this._effects.particles[0];
            // Passing false keeps the particle system's local transform, so it follows the boat at
            // its prefab offset.
            this._magnetEffect.transform.SetParent(boat.transform, false);
            this._effects.Play();
        }

        public override void StopEffect(Boat boat)
        {
            base.StopEffect(boat);
            boat.DeactivatePowerupEffect(this);
            this.collector.DeactivateMagnetPowerup();


            if (this._effects == null)
            {
                Debug.LogError("Unexpectedly wasn't able to find the effects for the speed boost powerup.");
                return;
            }

            this._effects.Stop();
            // Puts the particle system back under its group before the group returns to the
            // recycler.
            this._magnetEffect.transform.SetParent(this._effects.transform, false);

            ObjectRecycler.Instance.Despawn(this._effects.gameObject);

            // Clearing the references means a repeated StopEffect logs and returns at the null
            // check instead of despawning again.
            this._effects = null;
            this._magnetEffect = null;
        }

        protected override void Update()
        {
            base.Update();

        }
    }
}
