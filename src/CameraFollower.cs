/*
 * Each frame, moves this object to target's position plus the offset it measured from target at
 * Start.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
    public Transform target;

    private Vector3 delta;

    private void Start()
    {
        delta = transform.position - target.position;
    }

    private void Update()
    {
        transform.position = target.position + delta;
    }

}
