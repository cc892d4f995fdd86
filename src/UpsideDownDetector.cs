/*
 * Kills the boat while it is alive and grounded once this object's up axis points down past delta;
 * delta 0.5 means tilted over 120° from upright.
 */
using UnityEngine;

public class UpsideDownDetector : MonoBehaviour
{
    public Boat boat;

    public Vector3 directionToCheck;
    public float delta;
    public float debug;

    private void Update()
    {
        var downDot = Vector3.Dot(Vector3.down, transform.up);
        debug = downDot;
        if (boat.isAlive && boat.isGrounded && downDot > delta)
        {
            Debug.LogError("UPSIDE DOWN!");
            boat.Die();
        }
    }

}
