using UnityEngine;
using System.Collections;

/// <summary>
/// Copies value's position onto target every frame, but only while started by StartCopy.
/// </summary>
public class PositionCopierToCoroutine : MonoBehaviour {
	public Transform target;
	public Transform value;
	public string copyTag;
	Coroutine routine;

	void Start()
	{
		if(target == null && copyTag.Length > 0) {
			target = GameObject.FindGameObjectWithTag(copyTag).transform;
		}
	}

	public void StartCopy()
	{
		//I don't know if the c# == null operator acts how I think it does, i'm being safe
		if(routine != null) {
			// Stops a running copy first so two copies never run at once.
			StopCoroutine(routine);
		}
		if(value == null) {
			// Defaults to copying from this object.
			value = transform;
		}
		if(target != null) {
			routine = StartCoroutine(UpdateCopy());
		}
	}

	public void StopCopy()
	{
		if(routine != null) {
			StopCoroutine(routine);
		}
	}


	IEnumerator UpdateCopy()
	{
		while(true) {
			target.position = value.position;
			yield return null;
		}
	}
}
