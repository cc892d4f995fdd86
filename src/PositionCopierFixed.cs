using UnityEngine;

/// <summary>
/// Same as PositionCopier but in the physics step, and without a target it just stays idle.
/// </summary>
public class PositionCopierFixed : MonoBehaviour {
	public Transform target;
	public string tag;

	void Start() {
		if(target == null && tag.Length > 0) {
			//we cannot get type from components using GetComponent<T> here because they may not be GameObject providers?
			target = GameObject.FindGameObjectWithTag(tag).transform;
		}
	}
	void FixedUpdate()
	{
		if(target != null) {
			target.position = transform.position;
		}
	}
}
