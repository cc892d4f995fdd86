/*
 * Detaches an object from its parent while switching on the listed behaviours and colliders, and
 * later restores it. RemoveFromParent records the parent and the local transform before
 * unparenting, and ReturnToParent puts the object back with those values and switches the same
 * components off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParentRemover : MonoBehaviour
{
	// Private properties
	private Transform parent;

	private Vector3 localPosition;
	private Quaternion localRotation;
	private Vector3 localScale;

	public List<Behaviour> enabledOnRemoveBehaviours;
	public List<Collider> enabledOnRemoveComponents;

	public void AddEnabledBehaviour(Behaviour behaviour)
	{
		if(enabledOnRemoveBehaviours == null)
		{
			enabledOnRemoveBehaviours = new List<Behaviour>{ behaviour };
		}
		else
		{
			enabledOnRemoveBehaviours.Add(behaviour);
		}
	}

    public void AddRemoveComponents(Collider collider)
    {
		if (enabledOnRemoveComponents == null)
		{
			enabledOnRemoveComponents = new List<Collider> { collider };
		}
		else
		{
			enabledOnRemoveComponents.Add(collider);
		}
    }

	public void RemoveFromParent()
	{
		// The local values are saved before SetParent(null), because unparenting changes what they
		// refer to.
		parent = transform.parent;

		localPosition = transform.localPosition;
		localRotation = transform.localRotation;
		localScale = transform.localScale;

		foreach (Behaviour behaviour in enabledOnRemoveBehaviours)
		{
			behaviour.enabled = true;
		}

        foreach (Collider component in enabledOnRemoveComponents)
		{
            component.enabled = true;
		}
            
        transform.SetParent(null);
	}

	/// <summary>
	/// When no parent was recorded, for example on a second call or a call before RemoveFromParent,
	/// the transform and components are left untouched and only the record is cleared.
	/// </summary>
	public void ReturnToParent()
	{
		if (parent != null)
		{
			transform.SetParent(parent);
			transform.localPosition = localPosition;
			transform.localRotation = localRotation;
			transform.localScale = localScale;

            foreach (Behaviour behaviour in enabledOnRemoveBehaviours)
			{
				behaviour.enabled = false;
			}

			foreach (Collider component in enabledOnRemoveComponents)
			{
				component.enabled = false;
			}
		}
		parent = null;
	}
}
