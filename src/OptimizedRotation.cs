/*
 * Every late update copies one static rotation, shared by all instances, onto this transform.
 */
using UnityEngine;

public class OptimizedRotation : MonoBehaviour
{
    public static Quaternion rotation = Quaternion.identity;

    public void LateUpdate()
    {
        transform.rotation = rotation;
    }
}
