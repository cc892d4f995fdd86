using UnityEngine;

/// <summary>
/// Copies only the chosen axes from targetTransform onto this object every physics step.
/// </summary>
public class PositionCopierFixedXYZ : MonoBehaviour {
	public bool x;
	public bool y;
	public bool z;
	public Transform targetTransform;

	public void FixedUpdate()
	{
		// Axes left unticked keep their current values.
		Vector3 appliedPosition = transform.position;
		//if there was a way to do this without the if statements so bfild would reduce it i'd be happy to remove but it's not there.
		//you'd think sin/cos(const)*0 or *1 would work but no.
		if(x) {
			appliedPosition.x = targetTransform.position.x;
		}
		if(y) {
			appliedPosition.y = targetTransform.position.y;
		}
		if(z) {
			appliedPosition.z = targetTransform.position.z;
		}

		transform.position = appliedPosition;
	}
}
