/*
 * Speed boost pickup: it adds a SpeedBoostEffect component to the boat and fills it with the
 * item's duration, icon key and speedBoostValue.
 */
using UnityEngine;
using Lanretor.Recycler;

namespace Daldedor.Powerups
{
    public class SpeedBoostApplier : PowerupItem
    {
        public float speedBoostValue = 0f;

        protected override void LoadComponent<T>(T component)
        {
            base.LoadComponent<T>(component);

            // The cast relies on the component being a SpeedBoostEffect, which is what
            // CreatePowerupEffect passes.
            SpeedBoostEffect effect = component as SpeedBoostEffect;
            effect.additionalSpeed = speedBoostValue;
        }

        protected override PowerupEffect CreatePowerupEffect(Boat boat)
        {
            SpeedBoostEffect effect = boat.gameObject.AddComponent<SpeedBoostEffect>();

            LoadComponent<SpeedBoostEffect>(effect);

            return effect;
        }
    }
}
