using UnityEngine;

/// <summary>
/// Frame-rate version of PositionCopierFixedXYZ that does nothing while targetTransform is unset.
/// </summary>
public class PositionCopierXYZ : MonoBehaviour {
	public bool x;
	public bool y;
	public bool z;
	public Transform targetTransform;

	public void Update()
	{
		if(targetTransform) {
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
}
