using UnityEngine;

/// <summary>
/// Every frame, writes the chosen axes of lockVector over the world or local position and leaves
/// the other axes alone.
/// </summary>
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
			// Transform.position returns a copy, so the edited vector has to be assigned back.
			Vector3 st = transform.position;
			if(useX)
			{
				st.x = lockVector.x;
			}
			if(useY)
			{
				st.y = lockVector.y;
			}
			if(useZ)
			{
				st.z = lockVector.z;
			}

			transform.position = st;
		}
		else if(mode == ConstantPositionMode.Local)
		{
			Vector3 st = transform.localPosition;
			if(useX)
			{
				st.x = lockVector.x;
			}
			if(useY)
			{
				st.y = lockVector.y;
			}
			if(useZ)
			{
				st.z = lockVector.z;
			}
			
			transform.localPosition = st;
		}
	}
}
