/*
 * Spins the object by rotation degrees per second about its local axes.
 */
using UnityEngine;

public class RotateBy : MonoBehaviour {
	public Vector3 rotation;

	void Update()
	{
		transform.Rotate(rotation * Time.deltaTime);
	}
}
