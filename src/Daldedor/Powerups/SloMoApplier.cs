using UnityEngine;

namespace Daldedor.Powerups
{
    /// <summary>
    /// Builds a SloMoEffect on the boat, which slows time for the item's duration.
    /// </summary>
    public class SloMoApplier : PowerupItem
    {
        protected override PowerupEffect CreatePowerupEffect(Boat boat)
        {
            SloMoEffect effect = boat.gameObject.AddComponent<SloMoEffect>();

            LoadComponent<SloMoEffect>(effect);

            return effect;
        }
    }
}
