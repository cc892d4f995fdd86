/*
 * Extends DirectionMover with a swim animation, particles and optional turning toward the travel
 * direction. StartMove looks up the animator, rigidbody and particle system among the children and
 * then starts the animation and the particles. StopMove turns both off using whatever references
 * are set at that time.
 */
using UnityEngine;

public class SwimmerMover : DirectionMover
{
    public Animator animator;
    public Rigidbody rigidBody; // The root object rigidbody. Not the child.
    public ParticleSystem particles;

    public bool faceDirection;
    public float turnSpeed = 45f;

    protected override void Start()
    {
        base.Start();
    }

    private void LoadReferences()
    {
        animator = GetComponentInChildren<Animator>();
        rigidBody = GetComponentInChildren<Rigidbody>();
        particles = GetComponentInChildren<ParticleSystem>();
    }

    protected override void StartMove()
    {
        base.StartMove();

        LoadReferences();
        // The references are fetched again on every start, which replaces any that were set in the
        // inspector.
        animator.SetBool("Swim", true);
        particles.Play();
    }

    protected override void FixedUpdate()
    {
        if (this.faceDirection)
        {
            float step = this.turnSpeed * Time.fixedDeltaTime;
            // Starts from this transform's forward and turns the rigidbody's transform toward
            // direction by at most turnSpeed times the step time, in radians.
            this.rigidBody.transform.forward = Vector3.RotateTowards(this.transform.forward, this.direction, step, 0);
        }
        
        // Turning happens before the base physics step runs.
        base.FixedUpdate();
    }

    protected override void StopMove()
    {
        base.StopMove();

        animator.SetBool("Swim", false);
        particles.Stop();
    }
}
