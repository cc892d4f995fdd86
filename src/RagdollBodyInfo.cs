/*
 * Describes a humanoid ragdoll as seventeen parts, each with a key and a name pattern for finding
 * its bone in a character prefab. The constructor sets keys and patterns, LoadGameObject fills in
 * each part's transform by searching the prefab, and Copy produces fresh parts with the same keys
 * and patterns but null transforms, so a copy must be loaded again before its transforms can be
 * used.
 */
using UnityEngine;

[System.Serializable]
public class RagdollBodyInfo {
	public RagdollPartInfo root;
	public RagdollPartInfo pelvis;
	public RagdollPartInfo chest;
	public RagdollPartInfo neck;
	public RagdollPartInfo leftArm;
	public RagdollPartInfo leftElbow;
	public RagdollPartInfo rightArm;
	public RagdollPartInfo rightElbow;
	public RagdollPartInfo leftThigh;
	public RagdollPartInfo leftKnee;
	public RagdollPartInfo rightThigh;
	public RagdollPartInfo rightKnee;
	public RagdollPartInfo rightHand;
	public RagdollPartInfo head;
	public RagdollPartInfo leftHand;
	public RagdollPartInfo leftAnkle;
	public RagdollPartInfo rightAnkle;

	public RagdollBodyInfo ()
	{
		// LoadGameObject never uses this pattern; it finds root by its SkinnedMeshRenderer
		// instead.
		root = new RagdollPartInfo("Root", "(.*)_body");
		pelvis = new RagdollPartInfo("Pelvis", "Pelvis");
		chest = new RagdollPartInfo("Chest", "Chest");
		neck = new RagdollPartInfo("Neck", "Neck");
		// Left and right parts differ only in the leading L or R of their patterns.
		leftArm = new RagdollPartInfo("LeftArm", "L(.*)Arm");
		leftElbow = new RagdollPartInfo("LeftElbow", "L(.*)Elbow");
		rightArm = new RagdollPartInfo("RightArm", "R(.*)Arm");
		rightElbow = new RagdollPartInfo("RightElbow", "R(.*)Elbow");
		leftThigh = new RagdollPartInfo("LeftThigh", "L(.*)Thigh");
		leftKnee = new RagdollPartInfo("LeftKnee", "L(.*)Knee");
		rightThigh = new RagdollPartInfo("RightThigh", "R(.*)Thigh");
		rightKnee = new RagdollPartInfo("RightKnee", "R(.*)Knee");
		rightHand = new RagdollPartInfo("RightHand", "R(.*)Hand");
		head = new RagdollPartInfo("Head", "(.*)Head(.*)");
		leftHand = new RagdollPartInfo("LeftHand","L(.*)Hand");
		leftAnkle = new RagdollPartInfo("LeftAnkle", "L(.*)Ankle");
		rightAnkle = new RagdollPartInfo("RightAnkle", "R(.*)Ankle");
	}

	/// <sumary>
	/// Loads the game object into the bodyinfo.
	/// Inefficient? Of course. There's not actually any way to search for a name 
	/// by regex either, so doing this manually is certainly no net worse.
	/// This should load all the body parts
	/// And, at the very least, it's only called when the game starts.
	/// </sumary>
	public void LoadGameObject(GameObject prefab)
	{
		// Root is found by type rather than name: the transform of the first SkinnedMeshRenderer
		// under the prefab.
		root.transform = FindTypeRecursively<SkinnedMeshRenderer>(prefab);
		// The remaining parts are each searched for independently from the prefab's root
		// transform, using only the part's primarySearch pattern.
		pelvis.transform = FindNameRecursively(prefab, pelvis);
		chest.transform = FindNameRecursively(prefab, chest);
		neck.transform = FindNameRecursively(prefab, neck);
		leftArm.transform = FindNameRecursively(prefab, leftArm);
		leftElbow.transform = FindNameRecursively(prefab, leftElbow);
		rightArm.transform = FindNameRecursively(prefab, rightArm);
		rightElbow.transform = FindNameRecursively(prefab, rightElbow);
		leftThigh.transform = FindNameRecursively(prefab, leftThigh);
		leftKnee.transform = FindNameRecursively(prefab, leftKnee);
		rightThigh.transform = FindNameRecursively(prefab, rightThigh);
		rightKnee.transform = FindNameRecursively(prefab, rightKnee);
		rightHand.transform = FindNameRecursively(prefab, rightHand);
		head.transform = FindNameRecursively(prefab, head);
		leftHand.transform = FindNameRecursively(prefab, leftHand);
		leftAnkle.transform = FindNameRecursively(prefab, leftAnkle);
		rightAnkle.transform = FindNameRecursively(prefab, rightAnkle);
	}

	public RagdollBodyInfo Copy()
	{
		// The parts this constructor builds are all replaced below, so only key and primarySearch
		// carry over and every transform starts null.
		var info = new RagdollBodyInfo();
		info.root = root.Copy();
		info.pelvis = pelvis.Copy();
		info.chest = chest.Copy();
		info.neck = neck.Copy();
		info.leftArm = leftArm.Copy();
		info.leftElbow = leftElbow.Copy();
		info.rightArm = rightArm.Copy();
		info.rightElbow = rightElbow.Copy();
		info.leftThigh = leftThigh.Copy();
		info.leftKnee = leftKnee.Copy();
		info.rightThigh = rightThigh.Copy();
		info.rightKnee = rightKnee.Copy();
		info.rightHand = rightHand.Copy();
		info.head = head.Copy();
		info.leftHand = leftHand.Copy();
		info.leftAnkle = leftAnkle.Copy();
		info.rightAnkle = rightAnkle.Copy();
		return info;
	}

	public static Transform FindTypeRecursively<T>(GameObject prefab) where T : Component
	{
		// GetComponentInChildren also checks the prefab itself and skips inactive objects by
		// default; if no match is found, reading transform on null throws, so the prefab must
		// contain an active one.
		return prefab.GetComponentInChildren<T>().transform;
	}
	public static Transform FindNameRecursively(GameObject prefab,  RagdollPartInfo partInfo)
	{
		// The key field plays no part in the lookup.
		return GameObjectUtility.FindNameRecursively(prefab.transform, partInfo.primarySearch);
	}
}
