/*
 * Spins the object by rotationVector Euler degrees per second in local space.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    public Vector3 rotationVector;

    private void Update()
    {
        transform.Rotate(rotationVector * Time.deltaTime);
    }
}
