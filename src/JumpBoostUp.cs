/*
 * Pushes any rigidbody in this trigger along the trigger's forward axis with a force of 100, both
 * on entry and on each physics step while it stays.
 */
using UnityEngine;

public class JumpBoostUp : MonoBehaviour
{
    /// <summary>
    /// Never assigned, so it stays ForceMode.Force, the enum's default.
    /// </summary>
    private ForceMode mode;

    private float jumpBoost = 100;

    private void OnTriggerEnter(Collider collider)
    {
        Rigidbody rb = collider.GetComponent<Rigidbody>();

        if (rb != null)
        {
            rb.AddForce(this.transform.forward * jumpBoost, mode);
        }
    }

    private void OnTriggerStay(Collider collider)
    {
        Rigidbody rb = collider.GetComponent<Rigidbody>();

        if (rb != null)
        {
            rb.AddForce(this.transform.forward * jumpBoost, mode);
        }
    }
}
