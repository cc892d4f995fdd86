/*
 * An ObstacleMover that plays the first ParticleGroup among its children when its movement begins.
 */
using Daldedor.MapGeneration;
using UnityEngine;

public class CrocMover : ObstacleMover
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void StartMove()
    {
        base.StartMove();
        var pG = GetComponentInChildren<ParticleGroup>();
        pG.Play();
    }
}
