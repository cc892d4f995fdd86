/*
 * On trigger entry, enables a CustomBuoyancy and sets its rigidbody mass to 50 around a force
 * recalculation; otherwise it sets any Rigidbody's mass to 10.
 */
using UnityEngine;

public class BouyantDetection : MonoBehaviour
{
	public void OnTriggerEnter (Collider other)
	{
		CustomBuoyancy cb = other.GetComponent<CustomBuoyancy>();

		if (cb != null)
		{
			cb.enabled = true;
			cb.bouyancyRigidbody.mass = 50;
			cb.RecalculateForces();
			cb.bouyancyRigidbody.mass = 50;
		}
		else
		{
			Rigidbody rb = other.GetComponent<Rigidbody>();
			if (rb != null)
			{
				rb.mass = 10;
			}
		}
	}
}
