/*
 * Applies a pickup's effect in a fixed order: ApplyPowerup clears the boat's existing powerups,
 * adds the effect built by CreatePowerupEffect, then destroys this item's object. Subclasses must
 * override CreatePowerupEffect and can use LoadComponent to copy duration and iconKey onto the
 * effect.
 */
using UnityEngine;

namespace Daldedor.Powerups
{
    public class PowerupItem : MonoBehaviour
    {
        public string iconKey;
        public float duration = 1;

        protected virtual void LoadComponent<T>(T component) where T : PowerupEffect
        {
            component.duration = duration;
            component.iconKey = iconKey;
        }

        public virtual void ApplyPowerup(Boat boat)
        {
            ClearPowerups(boat);

            boat.AddPowerup(CreatePowerupEffect(boat));

            DestroyPowerup(boat);
        }

        protected virtual PowerupEffect CreatePowerupEffect(Boat boat)
        {
            throw new System.NotImplementedException("CreatePowerupEffect was not implemented");
        }

        protected virtual void ClearPowerups(Boat boat)
        {
            boat.ClearPowerups();
        }

        protected virtual void DestroyPowerup(Boat boat)
        {
            Destroy(this.gameObject);
        }
    }
}
