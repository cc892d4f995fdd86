/*
 * Keeps the Chaser's onWater flag in step with this trigger's overlap with colliders on the Water
 * layer, which in turn enables Chaser.CanAttack.
 */
using UnityEngine;

public class ChaserDetector : MonoBehaviour {

    public Chaser chaser;

    public void OnTriggerEnter(Collider triggerCollider)
    {
        if (triggerCollider.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            chaser.onWater = true;
        }
    }

    public void OnTriggerExit(Collider triggerCollider)
    {
        if (triggerCollider.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            chaser.onWater = false;
        }
    }
}
