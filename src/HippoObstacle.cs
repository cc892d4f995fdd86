/*
 * An obstacle that tracks damageable colliders inside its trigger. When one enters, it fires an
 * animator trigger and stops its particles; Attack damages every tracked collider. Collisions
 * through forwarders also stop the particles before the normal obstacle damage rules run.
 */
using Daldedor.MapGeneration;
using System.Collections.Generic;
using UnityEngine;

public class HippoObstacle : Obstacle {

    public Animator animator;
    public string OnTriggerEnterKey;

    public List<Collider> colliding;

    public ParticleSystem[] particleSystems;

    public virtual void StopEffects()
    {
        foreach(var p in particleSystems)
        {
            p.Stop();
        }
    }

    protected override void Start()
    {
        base.Start();
        colliding = new List<Collider>();
    }

    public override void CollidedEventHandler(CollisionForwarder forwarder, Collision collision)
    {
        var damageable = collision.collider.GetComponent<Damageable>();
        if(damageable != null && damageable.CanTakeDamage())
        {
            StopEffects();
        }
        base.CollidedEventHandler(forwarder, collision);
    }

    private void OnTriggerEnter(Collider other)
    {
        var pass = false;
        var damageable = other.GetComponent<Damageable>();
        if (damageable != null && damageable.CanTakeDamage())
        {
            // The duplicate guard means each collider is damaged once per Attack.
            if(!colliding.Contains(other))
            {
                colliding.Add(other);
            }
            pass = true;
        }
        if (pass)
        {
            animator.SetTrigger(OnTriggerEnterKey);
            StopEffects();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(colliding.Contains(other))
        {
            colliding.Remove(other);
        }
    }


    public virtual void Attack()
    {
        foreach(var c in colliding)
        {
            var damageable = c.GetComponent<Damageable>();
            if(damageable != null && damageable.CanTakeDamage())
            {
                // Flat damage of damageMultiplier, not scaled by speed as on Obstacle's collision
                // path.
                damageable.TakeDamage(damageMultiplier * 1);
            }
        }
    }
}
