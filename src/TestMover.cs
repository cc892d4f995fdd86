/*
 * Drives a Rigidbody test character from the keyboard. Update reads the keys into a per-frame
 * force and into a heading, boatDirection. FixedUpdate applies the force while grounded and turns
 * the body toward that heading. The heading is held within halfTurnDegrees of world forward, both
 * when steering and, through VerticalOrient, while airborne, and the grounded state comes from
 * counting overlapping triggers.
 */
using UnityEngine;
/* this may look like a pointless class, but we are using this class to test movement of character controllers to see what we want to do with certain aspects. 


*/
public class TestMover : MonoBehaviour
{
    public Rigidbody body;

    public float uprightTorque = 10f;
    public ForceMode torqueMode = ForceMode.Acceleration;
    public float forwardForce;

    public float jumpForce = 300f;
    public float halfTurnDegrees = 75f;
    public float rotationSpeed = 360f;

    public bool unlockTurn;

    public bool autoForward;

    public Vector3 force;

    public Renderer groundedRenderer;

    public Vector3 boatDirection;

    public Transform debugRoot;

    public float testAngle;
    public float clampedAngle;
    public float ratio;

    public float turnAngle;
    private Quaternion currentRotation;

    public int collisionCount;
    public bool isGrounded;

    private void Start()
    {
        boatDirection = Vector3.forward;
    }

    public void Update()
    {
        // force is rebuilt from input every frame and is read by the following FixedUpdate calls.
        force = Vector3.zero;

        if(Input.GetKeyDown(KeyCode.W))
        {
            autoForward = !autoForward;
        }

        if(Input.GetKeyDown(KeyCode.Space) && isGrounded)
        {
            Jump();
        }

        // Auto forward skips the ground check here, but FixedUpdate still applies force only while
        // grounded.
        if(autoForward)
        {
            force = transform.forward;
        }
        else
        {
            if(Input.GetKey(KeyCode.UpArrow))
            {
                if(isGrounded) force += transform.forward;
            }
            else if(Input.GetKey(KeyCode.DownArrow))
            {
                force -= transform.forward;
            }
        }

        if(Input.GetKey(KeyCode.LeftArrow))
        {
            TurnBy(-rotationSpeed * Time.deltaTime);
        }

        if(Input.GetKey(KeyCode.RightArrow))
        {
            TurnBy(rotationSpeed * Time.deltaTime);
        }
    }

    public void Jump()
    {
        body.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
    }

    /// <summary>
    /// Rotates the heading about the y axis, then clamps its yaw to within halfTurnDegrees of world
    /// forward.
    /// </summary>
    public virtual void TurnBy(float angle)
    {
        boatDirection = Quaternion.Euler(0f, angle, 0f) * boatDirection;

        var rotation = Quaternion.LookRotation(boatDirection);
        var vector = rotation.eulerAngles;

        // eulerAngles reports yaw from 0 to 360, so a value above 180 is a turn to the left. With
        // halfTurnDegrees 75, a yaw of 200 clamps to 285 and a yaw of 100 clamps to 75.
        if(vector.y > 180)
        {
            vector.y = Mathf.Clamp(vector.y, 360 - halfTurnDegrees, 360);
        }
        else
        {
            vector.y = Mathf.Clamp(vector.y, 0, halfTurnDegrees);
        }

        vector.x = transform.rotation.x;

        rotation.eulerAngles = vector;

        boatDirection = rotation * Vector3.forward;
    }

    public void FixedUpdate()
    {
        if(isGrounded)
        {
            body.AddForce(force * forwardForce * Time.fixedDeltaTime, ForceMode.Acceleration); // we need a rigidbody for this to work unfortunately
        }

        TakeRotation();

        // Inside FixedUpdate, the Time.deltaTime read by VerticalOrient returns the fixed step.
        VerticalOrient();
        
    }

    public void VerticalOrient()
    {
        if(!isGrounded)
        {
            // While airborne, the heading is taken again from the body's forward with its y part
            // removed.
            boatDirection = body.rotation * Vector3.forward;
            boatDirection.y = 0;
            boatDirection.Normalize();

            
            testAngle = Vector3.SignedAngle(Vector3.forward, boatDirection, Vector3.up);
            clampedAngle = Mathf.Clamp(testAngle, -halfTurnDegrees, halfTurnDegrees);

            // When testAngle is 0 the heading is already inside the limit, so the ratio is 1.
            ratio = testAngle == 0f ? 1f : Mathf.Abs(clampedAngle / testAngle);
            // Slerping from forward by clamped/test pulls the heading back inside the limit. With
            // halfTurnDegrees 75 and a heading 100 degrees off, the ratio is 0.75 and the result
            // is 75 degrees off; headings already inside the limit get a ratio of 1 and are
            // unchanged.
            boatDirection = Vector3.Slerp(Vector3.forward, boatDirection, ratio);
            var newRotation = Quaternion.LookRotation(boatDirection, Vector3.up);

            transform.rotation = Quaternion.RotateTowards(body.rotation, newRotation, rotationSpeed * Time.deltaTime);
        }
    }

    public void TakeRotation()
    {
        // Projecting onto the plane of the body's current up keeps its tilt, and each step turns
        // at most rotationSpeed degrees per second.
        Vector3 projectedBoatForward = Vector3.ProjectOnPlane(boatDirection, transform.up);    
        projectedBoatForward.Normalize();
        Quaternion boatRotation = Quaternion.LookRotation(projectedBoatForward, transform.up);
        Quaternion newRotation = Quaternion.RotateTowards(body.rotation, boatRotation, rotationSpeed * Time.fixedDeltaTime);

        body.MoveRotation(newRotation);
    }

    public void UpdateGrounded()
    {
        // Counting enters and exits, rather than keeping a flag, leaves the body grounded while
        // any trigger still overlaps.
        isGrounded = collisionCount > 0;
        groundedRenderer.material.color = isGrounded ? Color.blue : Color.yellow;
    }

    public void OnTriggerEnter(Collider other)
    {
        collisionCount++;
        UpdateGrounded();
    }

    public void OnTriggerExit(Collider other)
    {
        collisionCount--;
        UpdateGrounded();
    }
}
