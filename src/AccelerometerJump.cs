/*
 * Fires DidPressJump when the smoothed z acceleration rises by more than threshold between two
 * consecutive LateUpdate calls; falling values never fire it.
 */
using UnityEngine;
using UnityEngine.Events;

public class AccelerometerJump : MonoBehaviour
{
	public Accelerometer accelerometer;

	public float threshold = 0.5f;
	public float previous;
	public UnityEvent DidPressJump;

	void Start()
	{
		previous = accelerometer.filteredAccel.z;
	}

	void LateUpdate()
	{
		float currentZ = accelerometer.filteredAccel.z;
		if(currentZ > previous)
		{
			if(Mathf.Abs(currentZ-previous) > threshold)
			{
				// Example: previous 0.1 and current 0.7 differ by 0.6, which exceeds 0.5.
				DidPressJump.Invoke();
			}
		}
		previous = currentZ;
	}
}
