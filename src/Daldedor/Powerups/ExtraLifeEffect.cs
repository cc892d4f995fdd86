/*
 * Tags itself as the ExtraLife powerup and plays the extra-life sound when started. Stopping and
 * updating add nothing to the base PowerupEffect behavior.
 */
using UnityEngine;
using Common.Audio;
using EvnoZo;

namespace Daldedor.Powerups
{
    public class ExtraLifeEffect : PowerupEffect
    {
        public ExtraLifeEffect()
        {
            this.type = PowerupType.ExtraLife;
        }

        public override void StartEffect(Boat boat)
        {
            base.StartEffect(boat);
            AudioManager.Instance.PlaySFX(AudioId.PowerUpLife);
        }

        public override void StopEffect(Boat boat)
        {
            base.StopEffect(boat);
        }

        protected override void Update()
        {
            base.Update();
        }
    }
}
