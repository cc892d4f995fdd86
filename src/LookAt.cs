using UnityEngine;

public class LookAt : MonoBehaviour {

	public Transform lookTarget;

	// Update is called once per frame
	void Update () 
	{
		if(lookTarget != null)
		{
			// The direction points from the target to this object, so the forward axis faces away
			// from the target.
			Vector3 direction = transform.position - lookTarget.transform.position;
			transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}
}
