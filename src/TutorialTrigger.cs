/*
 * Fires onTriggerEvent once when a living Boat enters this trigger collider, then ignores entries
 * until canTrigger is set true again. ExitTrigger only invokes onExitEvent when other code calls
 * it.
 */
using Lanretor.Util;
using UnityEngine;
using UnityEngine.Events;

public class TutorialTrigger : MonoBehaviour {
    public UnityEvent onTriggerEvent;
    public UnityEvent onExitEvent;

    public bool canTrigger = true;

    protected virtual void OnTriggerEnter (Collider other) {
        Boat boat = other.GetComponent<Boat>();
        if (boat && boat.isAlive && canTrigger) {
            DidTrigger(other);

        }
    }

    protected virtual void DidTrigger (Collider other) {
        canTrigger = false;
        if (onTriggerEvent != null) {
            onTriggerEvent.Invoke();
        }
    }

    public void ExitTrigger () {
        if (onExitEvent != null) {
            onExitEvent.Invoke();
        }
    }
}
