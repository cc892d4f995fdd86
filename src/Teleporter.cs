/*
 * Moves any Boat that enters this trigger to teleportPoint. It first reports a tutorial condition
 * when a tutorial is active and triggers a flash event, then counts the entry in the portal stat.
 * Colliders without a Boat are ignored.
 */
using UnityEngine.Assertions;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Events;
using static GameUI;

public class Teleporter : MonoBehaviour {
    public Transform teleportPoint;

    void OnTriggerEnter(Collider other)
    {
        Boat b = other.GetComponent<Boat>();
        if (b != null)
        {
            // Send tutorial event if tutorial is active
            if (SingletonBehaviour<Tutorial.TutorialManager>.Instance.hasTutorial)
            {
                SingletonBehaviour<EventManager>.Instance.TriggerEvent(new Tutorial.TutorialConditionEvent("did_pass_portal"));
            }
            SingletonBehaviour<EventManager>.Instance.TriggerEvent(new FlashEvent());
            b.transform.position = teleportPoint.transform.position;

            SingletonBehaviour<Stats.StatManager>.Instance.Trigger(Stats.StatTriggers.PortalEntered, 1);
        }
    }
}
