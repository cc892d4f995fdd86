/*
 * Serializable record of an accessory's attachment location together with the position, rotation
 * and scale vectors applied there.
 */
using Characters;
using UnityEngine;

[System.Serializable]
public class AccessoryInfo {
	public AccessoryLocation accLocation;

	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale;

	public AccessoryInfo (Characters.AccessoryLocation accLocation, UnityEngine.Vector3 position, UnityEngine.Vector3 rotation, UnityEngine.Vector3 scale)
	{
		this.accLocation = accLocation;
		this.position = position;
		this.rotation = rotation;
		this.scale = scale;
	}
}
