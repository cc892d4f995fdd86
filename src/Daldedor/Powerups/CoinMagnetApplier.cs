/*
 * Attaches a CoinMagnetEffect to a boat and copies magnetscale into it. The effect applies that
 * value on all three axes of the coin collector's magnet.
 */
using UnityEngine;
using Lanretor.Inventory.Entities;
using Lanretor.GameActions;
using Lanretor.Designer;

namespace Daldedor.Powerups
{
    public class CoinMagnetApplier : PowerupItem
    {
        public float magnetscale = 3f;

        protected override void LoadComponent<T>(T component)
        {
            base.LoadComponent<T>(component);
            CoinMagnetEffect effect = component as CoinMagnetEffect;
            // Expects the component to be a CoinMagnetEffect, as passed by CreatePowerupEffect.
            effect.magnetScale = this.magnetscale;
        }

        protected override PowerupEffect CreatePowerupEffect(Boat boat)
        {
            var effect = boat.gameObject.AddComponent<CoinMagnetEffect>();
            LoadComponent<CoinMagnetEffect>(effect);
            return effect;
        }
    }
}
