/*
 * Orbits the camera around the game's boat. StartAction takes the boat's centre of mass as the
 * pivot and the camera's current offset as the direction. Each frame the routine re-reads the
 * pivot, pulls the camera in to avoid obstacles and water, and looks at the pivot. Move turns the
 * direction by input and clamps its height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateCamera3D : RoutineAction
{
    public Vector3 rotatePoint;
    public Vector3 currentDirection;
    public float distanceRange;
    private float currentDistance;
    public Vector3 targetPosition;
    public Vector2 rotateScale;
    public Vector2 roofClamp;

    public float smoothTime = 0.3f;
    private Vector3 velocity = Vector3.zero;

    void Start()
    {

    }

    public override void StartAction()
    {

        rotatePoint = Lanretor.Util.SingletonBehaviour<GameManager>.Instance.boat.CenterOfMass();

        currentDirection = (transform.position - rotatePoint).normalized;

        currentDistance = Vector3.Distance(transform.position, rotatePoint);

        targetPosition = rotatePoint + currentDirection * distanceRange;

        base.StartAction();
    }

    protected override IEnumerator ActionRoutine()
    {
        while(true)
        {
            RecalculateTarget();
            transform.position = targetPosition;
            transform.LookAt(rotatePoint);

            yield return null;
        }
    }

    public void Move(Vector2 rotate)
    {
        // With moveSpeed 4, one unit of input moves the direction by 4/360, about 0.011, times the scale.
        const float tick = 1 / 360.0f;

        float moveSpeed = 4.0f;
        currentDirection += (moveSpeed * tick * transform.up * rotate.y * rotateScale.y);
        currentDirection += (moveSpeed * tick * transform.right * rotate.x * rotateScale.x);
        // roofClamp.x and roofClamp.y are the lower and upper bounds for the direction's y before
        // it is normalised.
        currentDirection.y = Mathf.Clamp(currentDirection.y, roofClamp.x, roofClamp.y);
        currentDirection.Normalize();
    }

    void RecalculateTarget()
    {
        rotatePoint = Lanretor.Util.SingletonBehaviour<GameManager>.Instance.boat.CenterOfMass();

        // The camera sits on the ray from the pivot at distanceRange, or just short of the nearest
        // hit.
        float trueDistance = CalculateDistance(this.currentDirection);
        targetPosition = rotatePoint + this.currentDirection * trueDistance;
    }

    float CalculateDistance(Vector3 currentDirection)
    {
        // Only these three layers can pull the camera in.
        int mask = 1 << LayerMask.NameToLayer("Obstacles") | 1 << LayerMask.NameToLayer("MovingObstacle") | 1 << LayerMask.NameToLayer("Water");
        var hits = Physics.RaycastAll(rotatePoint, currentDirection, this.distanceRange, mask);

        float minimumDistance = this.distanceRange;

        foreach(var hit in hits)
        {
            if(minimumDistance > hit.distance)
            {
                minimumDistance = hit.distance;
            }
        }

        // Half a unit is kept between the camera and the nearest hit. With range 10 and a hit at 6
        // the camera sits 5.5 from the pivot, and with no hit it sits at 9.5.
        return minimumDistance-0.5f;
    }

    void OnDrawGizmos()
    {
        // Editor gizmos: magenta shows the actual placement and green the full unobstructed range.
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(rotatePoint, targetPosition);
        Gizmos.DrawSphere(targetPosition, 0.25f);

        Gizmos.color = Color.green;
        Gizmos.DrawLine(rotatePoint, rotatePoint + currentDirection * distanceRange);
    }

}
