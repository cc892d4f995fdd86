using UnityEngine;

/// <summary>
/// Writes this object's position onto target every frame; the copy goes from this object to the
/// target.
/// </summary>
public class PositionCopier : MonoBehaviour {
	public Transform target;
	public string tag;

	void Start() {
		// Throws if tag is null.
		if(target == null && tag.Length > 0) {
			//we cannot get type from components using GetComponent<T> here because they may not be GameObject providers?
			GameObject found = GameObject.FindGameObjectWithTag(tag);
			if(found != null) {
				target = found.transform;
			}
		}
		if(target == null) {
			// Disables itself without a target, since Update would otherwise throw every frame.
			gameObject.SetActive(false);
		}
	}
	void Update()
	{
		target.position = transform.position;
	}

	public void SetTagKey(string key)
	{
		tag = key;
	}
}
