/*
 * Sets target's position and rotation from the inspector values whenever Align is called, in the
 * editor or in play mode; each flag pair chooses whether a value applies and whether it applies in
 * local or world space.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditModeAligner : MonoBehaviour {

	[Header("Position Aligner")]
    public bool usePosition;
    public bool useLocalPosition;
    public Vector3 position;

    [Header("Rotation Aligner")]
    public bool useRotation;
    public bool useLocalRotation;
    public Vector3 rotation;

	public Transform target;
	
	public void Align()
	{
		// With no target, Align does nothing.
		if(target == null)
			return;
	
		
		if(this.usePosition)
		{
			if(this.useLocalPosition)
			{
				this.target.transform.localPosition = this.position;
			}
			else
			{
				this.target.transform.position = this.position;
			}
		}
		
		if(this.useRotation)
		{
			if(this.useLocalRotation)
			{
				// rotation holds Euler angles in degrees.
				this.target.transform.localRotation = Quaternion.Euler(this.rotation);
			}
			else
			{
				this.target.transform.rotation = Quaternion.Euler (this.rotation);
			}
		}
		
	}
}
