/*
 * Awards coins once when started: it raises a GameAddCurrentCoins event carrying coinValue, then
 * spawns a recycled burst object on the boat.
 */
using UnityEngine;
using Core.SmartLocalization;
using Common.UI;
using Lanretor.Designer;
using Lanretor.GameActions;
using Lanretor.Inventory.Entities;
using Lanretor.Inventory;
using Lanretor.Events;
using Common.Maps;
using Common;

namespace Daldedor.Powerups
{
    public class CoinExplosionEffect : PowerupEffect
    {
        public int coinValue;
        /// <summary>
        /// Recycler key used to spawn the burst object.
        /// </summary>
        public string trickBurstString = "particle_trick_coinburst";

        public CoinExplosionEffect()
        {
            this.type = PowerupType.CoinShower;
        }

        public override void StartEffect(Boat boat)
        {
            base.StartEffect(boat);
            Lanretor.Events.EventManager.Instance.TriggerEvent(new GameAddCurrentCoins(coinValue));
            var burst = Lanretor.Recycler.ObjectRecycler.Instance.Spawn(this.trickBurstString);
            burst.transform.SetParent(boat.boatRoot);
            // SetParent keeps the world position by default, so zeroing the local position
            // afterwards is what places the burst at boatRoot's origin.
            burst.transform.localPosition = Vector3.zero;
        }

    }
}
