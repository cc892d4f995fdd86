/*
 * Each frame, forces world rotation to identity, cancelling rotation inherited from parents.
 */
using UnityEngine;

public class RemoveRotation : MonoBehaviour
{
	void Update()
	{
		transform.rotation = Quaternion.identity;
	}
}
