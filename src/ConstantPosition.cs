/*
 * Every frame, overwrites the flagged axes of this object's world or local position with
 * lockVector, so motion on those axes is undone while other axes stay free.
 */
using UnityEngine;

public class ConstantPosition : MonoBehaviour {

	public enum ConstantPositionMode {World, Local};
	public ConstantPositionMode mode;
	
	public Vector3 lockVector;
	
	public bool useX;
	public bool useY;
	public bool useZ;
	
	void Update () {
		if(mode == ConstantPositionMode.World)
		{
			// The position is copied, only flagged axes are edited, and it is written back once;
			// for example, useY with lockVector.y of 2 pins the height at 2.
			Vector3 position = transform.position;
			if(useX)
			{
				position.x = lockVector.x;
			}
			if(useY)
			{
				position.y = lockVector.y;
			}
			if(useZ)
			{
				position.z = lockVector.z;
			}

			transform.position = position;
		}
		else if(mode == ConstantPositionMode.Local)
		{
			Vector3 position = transform.localPosition;
			if(useX)
			{
				position.x = lockVector.x;
			}
			if(useY)
			{
				position.y = lockVector.y;
			}
			if(useZ)
			{
				position.z = lockVector.z;
			}
			
			transform.localPosition = position;
		}
	}
}
