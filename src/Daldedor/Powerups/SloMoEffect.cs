/*
 * Slow-motion powerup: starting it drops Time.timeScale to 0.7 and plays a sound, and stopping it
 * restores a scale of 1.
 */
using UnityEngine;
using Lanretor.Recycler;
using Daldedor.Powerups;
using Common.Audio;

namespace Daldedor.Powerups
{
    public class SloMoEffect : PowerupEffect
    {
        public float speedRatio = 0.7f;

        public SloMoEffect()
        {
            type = PowerupType.SlowMotion;
        }

        public override void StartEffect(Boat boat)
        {
            base.StartEffect(boat);

            Time.timeScale = 0.7f;
            // The physics step is scaled with timeScale, so physics still steps about 50 times per
            // real second: 0.02 × 0.7 = 0.014.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            AudioManager.Instance.PlaySFX(AudioId.PowerUpTime);
        }

        public override void StopEffect(Boat boat)
        {
            base.StopEffect(boat);

            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
        }

        protected override void Update()
        {
            base.Update();
        }
    }
}
