/*
 * Switches a part between attached and detached physics. Detach enables the group's colliders and
 * non-kinematic simulation, swaps which behaviour and collider groups are active, and unparents
 * through each ParentRemover. Reattach reverses those steps and also zeroes the group weights.
 * Forces and torques go to the root rigidbody, and each group is optional and skipped when
 * unassigned.
 */
using System.Collections.Generic;
using UnityEngine;
public class Detachable : MonoBehaviour {
    public Rigidbody root;
    public RigidbodyGroup group;
    public ToggleBehaviourGroup onDetachGroup;
    public ToggleBehaviourGroup onAttachGroup;
    public ToggleColliderGroup onDetachColliderGroup;
    public ToggleColliderGroup onAttachColliderGroup;
    public List<ParentRemover> removeFromParents;
    public float rootWeight = 1;
    public virtual void ApplyForce(Vector3 force, ForceMode forceMode) {
        root.AddForce(force, forceMode);
        // Draws the force in the Scene view for two seconds, from the root's position along the
        // force vector.
        Debug.DrawRay(root.transform.position, force, Color.blue, 2);
    }
    public virtual void AddRotation(Vector3 magnitude, ForceMode forcemode) {
        // Torque is applied in the root's local axes.
        root.AddRelativeTorque(magnitude, forcemode);
    }
    public virtual void Reattach() {
        // Unity's boolean check also treats destroyed components as absent.
        if (group) {
            group.SetColliders(false);
            group.SetKinematic(true);
            // Gravity stays on in both modes; kinematic bodies simply ignore it while attached.
            group.SetGravity(true);
            // Weights are set only here; Detach leaves them unchanged.
            group.SetWeights(0);
        }
        if (onDetachGroup) {
            onDetachGroup.Disable();
        }
        if (onAttachGroup) {
            onAttachGroup.Enable();
        }
        if (onDetachColliderGroup) {
            onDetachColliderGroup.Disable();
        }
        if (onAttachColliderGroup) {
            onAttachColliderGroup.Enable();
        }
        ReturnToParent();
    }
    public virtual void Detach() {
        if (group) {
            group.SetColliders(true);
            group.SetKinematic(false);
            group.SetGravity(true);
        }
        if (onDetachGroup) {
            onDetachGroup.Enable();
        }
        if (onAttachGroup) {
            onAttachGroup.Disable();
        }
        if (onDetachColliderGroup) {
            onDetachColliderGroup.Enable();
        }
        if (onAttachColliderGroup) {
            onAttachColliderGroup.Disable();
        }
        RemoveFromParent();
    }
    public void AddParentRemover(ParentRemover remover) {
        // Creates the list on first use if the serialized field is null.
        if (removeFromParents != null) {
            removeFromParents.Add(remover);
        } else {
            removeFromParents = new List<ParentRemover>();
            removeFromParents.Add(remover);
        }
    }
    public void RemoveFromParent() {
        // Runs every remover in list order; ReturnToParent walks the same list to undo it.
        foreach (ParentRemover remover in removeFromParents) {
            remover.RemoveFromParent();
        }
    }
    public void ReturnToParent() {
        foreach (ParentRemover remover in removeFromParents) {
            remover.ReturnToParent();
        }
    }
}
