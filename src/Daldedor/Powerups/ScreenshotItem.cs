/*
 * When a collider with a PowerupCollector enters this trigger while its boat is alive and no trial
 * is running, screenshot mode is triggered. The pickup is then returned to its recycler if it has
 * one.
 */
using UnityEngine;
using Lanretor.Recycler;

namespace Daldedor.Powerups
{
	public class ScreenshotItem : MonoBehaviour
	{
		Recyclable recyclable;

		// Use this for initialization
		void Start ()
		{
			recyclable = this.GetComponent<Recyclable> ();
		}

		protected virtual void OnTriggerEnter (Collider collider)
		{
			PowerupCollector powerupCollector = collider.GetComponent<PowerupCollector> ();
			if (powerupCollector != null &&
				powerupCollector.boat.isAlive &&
				(!PlayerDataManager.Instance.IsRunningTrial ())) {
				GameManager.Instance.TriggerScreenshotMode ();
				if (recyclable) {
					recyclable.Return ();
				}
			}
		}
	}
}
