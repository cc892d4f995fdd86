/*
 * Slides this transform at a constant speed along a fixed direction once DistanceTriggered starts
 * it. It counts down remainingLife so the base class can stop and destroy it.
 */
using UnityEngine;

public class DirectionMover : DistanceTriggered 
{
    [Tooltip("Direction on direction you want this to move")]
    public Vector3 direction = Vector3.forward;
    [Tooltip("Speed of movement")]
    public float speed = 1;


    protected override void Start()
    {
        base.Start();
        // Normalized once so speed is in units per second: direction (0,0,3) with speed 2 moves 2
        // units each second.
        direction.Normalize();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (isMoving)
        {
            transform.position += direction * Time.fixedDeltaTime * speed;
            remainingLife -= Time.fixedDeltaTime;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = Color.white;
        Gizmos.DrawRay(transform.position, direction);
        Gizmos.color = Color.green;
        Gizmos.DrawCube(transform.position + direction, new Vector3(.1f, .1f, .1f) );
    }
}
