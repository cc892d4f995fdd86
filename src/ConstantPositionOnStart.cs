using UnityEngine;

/// <summary>
/// Pins the chosen axes once at Start; after that the object may move freely.
/// </summary>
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
		else if(mode == ConstantPosition.ConstantPositionMode.Local)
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
