/*
 * Sends one bool or trigger parameter, named by key, to each Animator found under this object;
 * each call is also available from the component's context menu.
 */
using UnityEngine;

public class AnimatorControls : MonoBehaviour
{
	public string key;
	public float value;
	public Animator[] animators;

	void Start()
	{
		// Replaces any inspector-assigned list, and Animators on inactive children are not
		// included by default; calls made before Start use the inspector list.
		animators = GetComponentsInChildren<Animator>();
	}


	[ContextMenu("Enable Bool")]
	public void EnableBool()
	{
		foreach(var anim in animators)
		{
			anim.SetBool(key, true);
		}
	}

	[ContextMenu("Disable Bool")]
	public void DisableBool()
	{
		foreach(var anim in animators)
		{
			anim.SetBool(key, false);
		}	
	}

	[ContextMenu("Set Trigger")]
	public void SetTrigger()
	{
		foreach(var anim in animators)
		{
			anim.SetTrigger(key);
		}	
	}

	[ContextMenu("Reset Trigger")]
	public void ResetTrigger()
	{
		foreach(var anim in animators)
		{
			anim.ResetTrigger(key);
		}	
	}
}
