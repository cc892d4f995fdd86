/*
 * Switches a character between attached and ragdoll states as a Detachable. Start halves the
 * depenetration speed of each child body and enables projection on each child joint. Detach gives
 * the groups weight, makes the buoyant bodies physical, moves the hierarchy to the Ragdoller layer
 * and then to Floater half a second later, and lets the attachment splashers loop. Reattach
 * reverses these steps and refreshes the lists of parent removers and splashers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ragdoller : Detachable
{
	public float weight = 35.0f;
	public RigidbodyGroup buoyantGroup;
	public float slowVelocity;
	private float deathTime;
	private bool ragdollEnabled;

	private Coroutine onDeath;

	public AttachmentSplasher[] attSplashers;

	void Start()
	{
		Rigidbody[] ragdollBodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody body in ragdollBodies)
		{
			// Halving the speed at which overlapping bodies are pushed apart softens the
			// separation between ragdoll parts.
			body.maxDepenetrationVelocity *= 0.5f;
		}

		CharacterJoint[] joints = GetComponentsInChildren<CharacterJoint>();
		foreach (CharacterJoint joint in joints)
		{
			joint.enableProjection = true;
		}
	}

	public override void Detach()
	{
		deathTime = Time.time;
		ragdollEnabled = true;

		if (group)
			group.SetWeights(weight);

		if (buoyantGroup)
		{
			buoyantGroup.SetColliders(true);
			buoyantGroup.SetKinematic(false);
			buoyantGroup.SetGravity(true);
            buoyantGroup.SetWeights(weight);
		}

		onAttachGroup.Disable();
		SetLayerRecursively(gameObject, LayerMask.NameToLayer("Ragdoller"));
		// The switch to Floater waits 0.5 seconds of scaled time, and the coroutine handle is kept
		// in onDeath.
		onDeath = StartCoroutine(WaitUntilAction(0.5f, ()=>
		{
			SetLayerRecursively(gameObject, LayerMask.NameToLayer("Floater"));
		}));
		base.Detach();
		ToggleAttachmentLoop(true);
	}

	public override void Reattach()
	{
		base.Reattach();
		ragdollEnabled = false;


		// Like Detach, this checks buoyantGroup for null.
		if (buoyantGroup)
		{
			buoyantGroup.SetColliders(false);
			buoyantGroup.SetKinematic(true);
			buoyantGroup.SetGravity(true);
			buoyantGroup.SetWeights(0f);
			buoyantGroup.LoadBuoyantKeys();
		}

        SetLayerRecursively(gameObject, LayerMask.NameToLayer("Default"));

		GetParentRemovers();
        // The true argument includes inactive children. Detach loops over the array gathered here,
        // or over the one set in the inspector.
        attSplashers = GetComponentsInChildren<AttachmentSplasher>(true);

        ToggleAttachmentLoop(false);
	}

	private void ToggleAttachmentLoop(bool canLoop)
	{
		foreach (AttachmentSplasher attSplash in attSplashers)
			attSplash.canLoop = canLoop;
	}

	/// <summary>
	/// Walks every descendant through Transform enumeration and sets each one's layer.
	/// </summary>
	private void SetLayerRecursively(GameObject root, int layer)
	{
		root.layer = layer;

		foreach (Transform child in root.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	IEnumerator WaitUntilAction(float waitTime, Action action)
	{
		yield return new WaitForSeconds(waitTime);
		action();
	}

	[ContextMenu("Get Remove From Parents in Children")]
    public void GetParentRemovers()
    {
        removeFromParents = new List<ParentRemover>(GetComponentsInChildren<ParentRemover>(true));
	}
}
