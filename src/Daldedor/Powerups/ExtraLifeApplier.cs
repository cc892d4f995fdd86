using UnityEngine;

namespace Daldedor.Powerups
{
    /// <summary>
    /// Builds an ExtraLifeEffect on the boat, which plays the life sound as it starts.
    /// </summary>
    public class ExtraLifeApplier : PowerupItem
    {
        protected override PowerupEffect CreatePowerupEffect(Boat boat)
        {
            ExtraLifeEffect effect = boat.gameObject.AddComponent<ExtraLifeEffect>();

            LoadComponent<ExtraLifeEffect>(effect);

            return effect;
        }
    }
}
