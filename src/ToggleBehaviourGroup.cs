/*
 * Turns a list of behaviours on or off together. The list can be filled in the inspector, appended
 * to with AddBehaviour, which creates it if null, or replaced by the context-menu gatherers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleBehaviourGroup : MonoBehaviour {
    public string behaviourGroupName;

    public List<Behaviour> behaviours;

    public void Enable()
    {
        foreach (var comp in behaviours)
        {
            comp.enabled = true;
        }
    }

    public void Disable()
    {
        foreach (var comp in behaviours)
        {
            comp.enabled = false;
        }
    }

    public void AddBehaviour(Behaviour behaviour)
    {
        if (behaviours != null)
        {
            behaviours.Add(behaviour);
        }
        else
        {
            behaviours = new List<Behaviour>();
            behaviours.Add(behaviour);
        }
    }

    [ContextMenu("Get Custom Buoyancy in Children")]
    public void GetCustomBuoyancy()
    {
        // Replaces the whole list rather than appending; GetComponentsInChildren includes this
        // object and skips inactive children.
        behaviours = new List<Behaviour>(GetComponentsInChildren<CustomBuoyancy>());
    }

    [ContextMenu("Get Animators in Children")]
    public void GetAllAnimators()
    {
        behaviours = new List<Behaviour>(GetComponentsInChildren<Animator>());
    }
}
