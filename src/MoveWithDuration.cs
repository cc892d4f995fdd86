/*
 * After delay seconds, moves the object from its enable-time position by an offset lerped from
 * startRange to endRange over duration, then holds there.
 */
using UnityEngine;

public class MoveWithDuration : MonoBehaviour {
	public float delay;
	float currentTime;

	public Vector3 startRange;
	public Vector3 endRange;
	public float duration;
	Vector3 startPosition;

	void OnEnable()
	{
		currentTime = 0f;
		startPosition = transform.position;
	}

	void FixedUpdate()
	{
		if(delay > 0) {
			delay -= Time.deltaTime;
			return;
		}
		currentTime += Time.fixedDeltaTime;
		float lerpTime = Mathf.Clamp01(currentTime / duration);
		var lerpPosition = Vector3.Lerp(startRange, endRange, lerpTime);
		transform.position = startPosition + lerpPosition;
	}
}
