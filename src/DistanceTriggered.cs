/*
 * Base for movers that stay idle until the boat comes within moveDistance along z, then run until
 * lifespan expires. Subclasses check isMoving in their own FixedUpdate and decrement
 * remainingLife, since this class only reads it.
 */
using UnityEngine;

public class DistanceTriggered : MonoBehaviour
{
    [Tooltip("Distance before direction starts moving. Set to 0 if you want to move on start")]
    public float moveDistance;
    protected bool isMoving;

    [Tooltip("Time in seconds you want this mover to live. Set to 0 if you want it to live forever(not good idea)")]
    public float lifespan;
    protected float remainingLife;
    protected bool isDone;
    [Tooltip("Destroy on times-up")]
    public bool destroyOnStop = true;

    protected virtual void Start()
    {
        // moveDistance 0 starts moving at once and marks the object done, so the proximity check
        // never runs.
        isDone = isMoving = moveDistance == 0;
        remainingLife = lifespan;
    }

    protected virtual void FixedUpdate()
    {
        // lifespan 0 means no expiry; once stopped, isDone keeps the object from ever restarting.
        if (lifespan != 0 && remainingLife <= 0 && isMoving)
        {
            StopMove();
            if (destroyOnStop)
            {
                Destroy(gameObject);
            }
        }

        if (!isMoving && !isDone)
        {
            // Uses the absolute z difference, so a boat past the object also triggers it: an
            // object at z 100 with moveDistance 20 starts once the boat passes z 80.
            var delta = Mathf.Abs(GameManager.Instance.boatPosition.position.z - transform.position.z);
            if (delta < moveDistance)
            {
                StartMove();
            }
        }
    }

    protected virtual void StartMove()
    {
        isMoving = true;
    }
    protected virtual void StopMove()
    {
        isMoving = false;
        isDone = true;
    }

    protected virtual void OnDrawGizmos()
    {
        if (moveDistance != 0)
        {
            var end = transform.position;
            end.z -= moveDistance;
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, end);
            Gizmos.DrawCube(end, new Vector3(10, .1f, .1f));
        }
    }
}
