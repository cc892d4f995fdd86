/*
 * Fires its stat trigger when an object on the target layer has entered this trigger collider and
 * then exits it.
 */
using UnityEngine;

namespace Stats
{
	[RequireComponent(typeof(Collider))]
	public class StatTriggerCollider : MonoBehaviour
	{
		[SerializeField]
		private StatTriggers trigger;

		[SerializeField,Layer]
		private int targetLayer;
		
		private bool entered = false;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == targetLayer)
			{
				entered = true;
			}
		}

		/// <summary>
		/// entered is a single flag, so with several objects inside, only the first exit fires.
		/// </summary>
		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.layer == targetLayer && entered)
			{
				StatManager.Instance.Trigger(trigger);
				entered = false;
			}
		}
	}
}
