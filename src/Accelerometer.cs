/*
 * Samples device acceleration every frame, exposing the latest reading as a unit vector in
 * rawAccel and a smoothed value, held in lowPassValue, in filteredAccel.
 */
using UnityEngine;

public class Accelerometer : MonoBehaviour {
	
	public Vector3 rawAccel;
	public Vector3 filteredAccel;
	//floating point low pass filter
	private Vector3 lowPassValue = Vector3.zero;

	private float LowPassFilterFactor ;


	void Start () {
		LowPassFilterFactor = 1f/(60);
		rawAccel = Input.acceleration; 
		filteredAccel = LowPassFilter(rawAccel,LowPassFilterFactor);
	}
	
	void Update() {

		rawAccel = Input.acceleration; 
		rawAccel.Normalize();
		
		filteredAccel = LowPassFilter(rawAccel,LowPassFilterFactor);


	}
	
	Vector3 LowPassFilter(Vector3 lowPassValue, float LowPassFilterFactor) {
		// Each call moves the stored value 1/60 of the remaining gap toward Input.acceleration, so
		// from 0 toward a steady 1 it reads about 0.017 after one frame.
		this.lowPassValue = Vector3.Lerp(this.lowPassValue,Input.acceleration,LowPassFilterFactor);
		
		return this.lowPassValue;
	}
}
