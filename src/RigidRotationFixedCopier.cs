/*
 * Each physics step, turns this Rigidbody to toCopy's world rotation; toCopy must be assigned.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RigidRotationFixedCopier : MonoBehaviour {
	public Transform toCopy;
	public Rigidbody rigidBody;

	public void Start()
	{
		rigidBody = GetComponent<Rigidbody>();
	}

	public void FixedUpdate()
	{
		rigidBody.MoveRotation(toCopy.rotation);
	}
}
