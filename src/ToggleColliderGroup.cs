/*
 * Turns every listed collider on or off together; the list must be assigned before either call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleColliderGroup : MonoBehaviour {
    public List<Collider> colliders;
    
    public void Enable()
    {
        foreach (var comp in colliders)
        {
            comp.enabled = true;
        }
    }

    public void Disable()
    {
        foreach (var comp in colliders)
        {
            comp.enabled = false;
        }
    }
}
