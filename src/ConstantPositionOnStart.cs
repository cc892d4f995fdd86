/*
 * Applies the same per-axis position override as ConstantPosition, but only once in Start, so the
 * object can move freely afterwards; the mode enum comes from that class and defaults to World.
 */
using UnityEngine;

public class ConstantPositionOnStart : MonoBehaviour {

	public ConstantPosition.ConstantPositionMode mode = ConstantPosition.ConstantPositionMode.World;
	
	public Vector3 lockVector;
	
	public bool useX;
	public bool useY;
	public bool useZ;
	

	void Start () 
	{
		if(mode == ConstantPosition.ConstantPositionMode.World)
		{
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
		else if(mode == ConstantPosition.ConstantPositionMode.Local)
		{
			// Local mode writes relative to the parent, so the same lockVector lands at a
			// different world point if the parent has moved or rotated.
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
