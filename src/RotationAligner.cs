/*
 * Sets world rotation from fixed Euler angles every frame, including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotationAligner : MonoBehaviour {
	public Vector3 rotation;

	void Update()
	{
		transform.rotation = Quaternion.Euler(rotation);
	}
}
