/*
 * Pushes this object's Rigidbody with one constant force each physics step, fetching the Rigidbody
 * at start.
 */
using UnityEngine;
[RequireComponent(typeof(Rigidbody))]
public class ForceApplier : MonoBehaviour
{

    public Vector3 constantForce;
    public Rigidbody rigidBody;
    // Use this for initialization
    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
    }
    void FixedUpdate()
    {
        rigidBody.AddForce(constantForce);
    }
}
