/*
 * A pickup trigger: when a collector's collider enters, it spawns powerupPrefab and has that
 * prefab's PowerupItem apply its effect to the collector's boat.
 */
using UnityEngine;

namespace Daldedor.Powerups
{
    public class PowerupCollider : MonoBehaviour
    {
        public GameObject powerupPrefab;
        public bool destroyOnCollect = true;

        protected virtual void OnTriggerEnter(Collider collider)
        {
            PowerupCollector collector = collider.GetComponent<PowerupCollector>();
            if (collector != null)
            {
                // The prefab must carry a PowerupItem, or the call on the next line fails.
                GameObject item = Instantiate(powerupPrefab);
                PowerupItem power = item.GetComponent<PowerupItem>();
                power.ApplyPowerup(collector.boat);

                if (destroyOnCollect)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
