using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets physics properties on a list of rigidbodies together, plus extension bodies found through
/// group markers.
/// </summary>
[ExecuteInEditMode]
public class RigidbodyGroup : MonoBehaviour {
	public List<Rigidbody> rigidBodies;
	[SerializeField]
	List<Rigidbody> extensions; //this is used if an extra object is added
	public string groupKey; 	//the group key lets you add rigidbodies to the group itself not children because it's generally more complicated

	public void Awake()
	{
		// The serialized extensions list is emptied on every Awake, so extensions must be loaded
		// again with LoadBuoyantKeys.
		extensions = new List<Rigidbody>();
	}

	public void LoadBuoyantKeys()
	{
		if(groupKey != null && groupKey.Length > 0) {
			extensions.Clear();
			// Markers are collected from inactive children too.
			var allMarkers = GetComponentsInChildren<RigidbodyGroupMarker>(true);
			foreach(var item in allMarkers) {
				if(item.key == groupKey) {
					var body = item.GetComponent<Rigidbody>();
					// Bodies already in the main list are skipped so none are set twice.
					if(!rigidBodies.Contains(body)) {
						AddRigidbodyExtension(body);
					}
				}
			}
		}
	}

	public void AddRigidbody(Rigidbody rigidbody){
		if(rigidBodies != null){
			// AddRigidbody allows duplicates; AddBody does not.
			rigidBodies.Add(rigidbody);
		} else {
			rigidBodies = new List<Rigidbody>();
			rigidBodies.Add(rigidbody);
		}
	}

	public void AddRigidbodyExtension(Rigidbody rigidbody){
		if(extensions != null){
			extensions.Add(rigidbody);
		} else {
			extensions = new List<Rigidbody>();
			extensions.Add(rigidbody);
		}
	}

	public void SetDrag(float drag)
	{
		SetDrag(rigidBodies, drag);
		SetDrag(extensions, drag);
	}

	static void SetDrag(List<Rigidbody> list, float drag)
	{
		foreach(var rigidbody in list){
			rigidbody.drag = drag;
		}
	}

	public void SetAngularDrag(float drag)
	{
		SetAngularDrag(rigidBodies, drag);
		SetAngularDrag(extensions, drag);
	}

	static void SetAngularDrag(List<Rigidbody> list, float drag)
	{
		foreach(var rigidbody in list){
			rigidbody.angularDrag = drag;
		}
	}

	public void SetKinematic(bool kinematic)
	{
		SetKinematic(rigidBodies, kinematic);
		SetKinematic(extensions, kinematic);
	}

	static void SetKinematic(List<Rigidbody> list, bool isKinematic)
	{
		foreach(var rigidbody in list){
			rigidbody.isKinematic = isKinematic;
		}
	}

	public void SetGravity(bool useGravity)
	{
		SetGravity(rigidBodies, useGravity);
		SetGravity(extensions, useGravity);
	}

	static void SetGravity(List<Rigidbody> list, bool useGravity)
	{
		foreach(var rigidbody in list){
			rigidbody.useGravity = useGravity;
		}
	}

	public void SetColliders(bool isEnabled)
	{
		SetColliders(rigidBodies, isEnabled);
		SetColliders(extensions, isEnabled);
	}

	static void SetColliders(List<Rigidbody> list, bool isEnabled)
	{
		//dissecting rigidbodies and nulling collisions would be ideal
		//but does that take more or less time than simply disabling or reenabling it every time you turn it off?
		//because you'll want to revert. 
		foreach(var rigidbody in list){
			// Colliders on child objects are toggled as well.
			var colliders = rigidbody.GetComponentsInChildren<Collider>();
			for(int i=0;i<colliders.Length;i++) {
				//I can't disable triggers no matter what I do or the trigger won't work again
				if(!colliders[i].isTrigger)
					colliders[i].enabled = isEnabled;
			}
		}
	}

	public void SetWeights(float weight)
	{
		SetWeights(rigidBodies, weight);
		SetWeights(extensions, weight);
	}
	static void SetWeights(List<Rigidbody> list, float weight)
	{
		foreach(var rigidbody in list){
			// Every body gets the same mass rather than a share of a total.
			rigidbody.mass = weight;
		}
	}

	public void AddBody(Rigidbody body) {
		if(rigidBodies == null) {
			rigidBodies = new List<Rigidbody>();
		}
		if(!rigidBodies.Contains(body)) {
			rigidBodies.Add(body);
		}
	}

	public void GetAllChildrenBodies() {
		// Replaces the list, dropping any bodies that were added by hand.
		rigidBodies = new List<Rigidbody>(GetComponentsInChildren<Rigidbody>());
	}
}
