/*
 * Base component for a timed powerup on a boat. StartEffect binds it to the boat, subscribes to
 * the boat's Died event, spawns an optional pooled icon above the boat and counts the use in the
 * current run data. Update counts duration down each frame, and once it drops below zero it calls
 * StopEffect and removes the component; a boat death does the same early. StopEffect unsubscribes
 * and returns the icon to its pool.
 */
using UnityEngine;

namespace Daldedor.Powerups
{
    public class PowerupEffect : MonoBehaviour
    {
        public float duration = 0f;
        public Boat boat;
        public GameObject icon;
        
        [SerializeField]
        protected PowerupType type;
        public PowerupType Type { get { return type; } }

        [HideInInspector]
        public string iconKey;

        protected virtual void Update()
        {
            // A negative duration skips the countdown. Time.deltaTime is scaled, so slow motion
            // stretches the effect's real length.
            if (duration < 0.0f)
            {
                return;
            }

            duration -= Time.deltaTime;
            if (duration < 0.0f)
            {
                StopEffect(boat);
                Destroy(this);
            }
        }
        public virtual void StartEffect(Boat boat)
        {
            this.boat = boat;
            boat.Died += new System.Action<Damageable>(BoatDiedEventHandler);

            if(iconKey != null)
            {
                icon = Lanretor.Recycler.ObjectRecycler.Instance.Spawn(iconKey);
                icon.transform.SetParent(boat.transform);
                icon.transform.localPosition = new Vector3(0, 1, 0);
            }

            GameDataManager.Instance.currentRunData.powerUpsUsed++;
        }

        public virtual void StopEffect(Boat boat)
        {
            boat.Died -= new System.Action<Damageable>(BoatDiedEventHandler);
            if (icon != null)
            {
                icon.GetComponent <Lanretor.Recycler.Recyclable>().Return();
            }
        }

        protected virtual void BoatDiedEventHandler(System.Object sender)
        {
            StopEffect(boat);
            Destroy(this);
        }
    }
}
