/*
 * Attaches a CoinExplosionEffect component to a boat's game object and copies this item's
 * explosionValue into it as the number of coins the effect awards.
 */
using UnityEngine;
using Lanretor.Events;

namespace Daldedor.Powerups
{
    public class CoinExplosionApplier : PowerupItem
    {
        public int explosionValue = 15;

        protected override void LoadComponent<T>(T component)
        {
            base.LoadComponent<T>(component);
            // Expects the component to be a CoinExplosionEffect; it is only called with one from
            // CreatePowerupEffect.
            CoinExplosionEffect effect = component as CoinExplosionEffect;
            effect.coinValue = this.explosionValue;
            effect.iconKey = null;
        }

        protected override PowerupEffect CreatePowerupEffect(Boat boat)
        {
            var effect = boat.gameObject.AddComponent<CoinExplosionEffect>();
            LoadComponent<CoinExplosionEffect>(effect);
            return effect;
        }
    }
}
