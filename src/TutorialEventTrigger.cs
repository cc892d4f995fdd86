/*
 * Broadcasts a TutorialConditionEvent with its configured key when a living Boat enters its
 * trigger collider, then deactivates its own GameObject, so further collisions do nothing until it
 * is reactivated.
 */
using UnityEngine;
using Lanretor.Events;
using Lanretor.Util;
using Tutorial;

public class TutorialEventTrigger : MonoBehaviour
{
    [SerializeField]
    private string _tutorialEventKey;

    public bool canTrigger = true;

    protected virtual void OnTriggerEnter(Collider other) {
        Boat boat = other.GetComponent<Boat>();
        if (boat && boat.isAlive && canTrigger) {
            TriggerEvent(_tutorialEventKey);   
        }
    }

    public void TriggerEvent(string key) {
        SingletonBehaviour<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent(key));
        gameObject.SetActive(false);
    }
}
