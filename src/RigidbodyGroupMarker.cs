using UnityEngine;

/// <summary> 
/// This is used to mark extension rigidbodies in a RigidbodyGroup,
/// as sometimes the rigidbody you want is on an object that is not a direct or indirect 
/// result of the root RigidbodyGroup's owner.
/// That sentence may be confusing, but allows me to mark a leg's rigidbody as part of the
/// actually rigidbody group when it is attached as a weapon or an item to a character.
/// </summary>
public class RigidbodyGroupMarker : MonoBehaviour {
	/// <summary>
	/// Must equal the RigidbodyGroup's groupKey for this body to be picked up as an extension.
	/// </summary>
	public string key;
}
