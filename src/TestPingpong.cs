/*
 * Moves the object along z at speed and wraps z into 0 to zRange, while x swings as a sine of the
 * fixed time scaled by sideSpeed. The update and fixedUpdate flags choose which loop does the
 * moving, so the two can be compared.
 */
using UnityEngine;

public class TestPingpong : MonoBehaviour
{
	public float speed = 1f;
	public float sideSpeed = 2f;

	public float zRange;

	public bool update;
	public bool fixedUpdate;

	private void Update()
	{
		if(update)
		{
			var newPosition = transform.position + new Vector3(0f, 0f, 1f) * speed * Time.deltaTime;
			newPosition.z = Mathf.Repeat(newPosition.z, zRange);
			// x follows Time.fixedTime, so in Update it changes only after a fixed step has run.
			newPosition.x = Mathf.Sin(Time.fixedTime) * sideSpeed;
			transform.position = newPosition;
		}
	}

	private void FixedUpdate()
	{
		if(fixedUpdate)
		{
			var newPosition = transform.position + new Vector3(0f, 0f, 1f) * speed * Time.fixedDeltaTime;
			newPosition.z = Mathf.Repeat(newPosition.z, zRange);
			newPosition.x = Mathf.Sin(Time.fixedTime) * sideSpeed;
			transform.position = newPosition;
		}
	}
}
