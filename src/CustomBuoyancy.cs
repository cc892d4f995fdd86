/*
 * Approximates buoyancy for a Rigidbody from a list of local-space sample points. Start caches the
 * body and splits the total Archimedes lift evenly over the points. Every physics step, each point
 * whose bottom is below waterLevel gets its share of lift, scaled by how far it is submerged, plus
 * a drag opposing its velocity.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
public class CustomBuoyancy : MonoBehaviour
{
    private const float DAMPFER = 0.6f;
    private const float WATER_DENSITY = 1000;

    public List<Vector3> voxels;
    public float voxelHalfHeight;
    public int voxelsLimit = 16;
    public float density = 100;
    public float waterLevel = -0.1f;
    private Vector3 localArchimedesForce;
    public Rigidbody bouyancyRigidbody;

    private void Start()
    {
        bouyancyRigidbody = GetComponent<Rigidbody>();
        RecalculateForces();
    }

    /// <summary>
    /// Volume is mass divided by density. With mass 10, density 100 and gravity 9.81, that gives
    /// 0.1 and about 981 N of lift, shared across the points. Call this again after changing mass,
    /// density or the point list.
    /// </summary>
    public void RecalculateForces()
    {
        float boocyancyVolume = (bouyancyRigidbody.mass / density);
        float archimedesForceMagnitude = WATER_DENSITY * Mathf.Abs(Physics.gravity.y) * boocyancyVolume;
        localArchimedesForce = new Vector3(0, archimedesForceMagnitude, 0) / (float)(voxels.Count);
    }

    private void FixedUpdate()
    {
        foreach (var voxel in voxels)
        {
            Vector3 position = transform.TransformPoint(voxel);
            if(position.y-voxelHalfHeight < waterLevel)
            {
                // Maps depth to a 0..1 fraction. With a half height of 0.5, a point 0.25 below the
                // water gives 0.25/1+0.5 = 0.75, and a point level with the water gives 0.5.
                float coefInWater = (waterLevel - position.y) / (2 * voxelHalfHeight) + 0.5f;
                if (coefInWater > 1)
                    coefInWater = 1;
                else if(coefInWater < 0)
                    coefInWater = 0;
                    
                Vector3 voxelVelocity = bouyancyRigidbody.GetPointVelocity(position);
                // The drag uses the point's full velocity and the body mass, and it applies in
                // full at any depth once the point's bottom is under water.
                Vector3 waterResistForce = -voxelVelocity * DAMPFER * bouyancyRigidbody.mass;
                Vector3 bouyancyForce = waterResistForce + Mathf.Sqrt(coefInWater) * localArchimedesForce;
                bouyancyRigidbody.AddForceAtPosition(bouyancyForce, position); 
            }
        }
    }
}
