/*
 * Forwards four public parameterless methods to four serialized UnityEvents, one each, so actions
 * set in the inspector run when a method is called by name; an Animator is required on the object.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class TriggerEvents : MonoBehaviour {

    [SerializeField] private UnityEvent eventA;
    [SerializeField] public UnityEvent eventB;
    [SerializeField] public UnityEvent eventC;
    [SerializeField] public UnityEvent eventD;

    public void EventA ()
    {
        eventA.Invoke();
    }

    public void EventB()
    {
        eventB.Invoke();
    }

    public void EventC()
    {
        eventC.Invoke();
    }

    public void EventD()
    {
        eventD.Invoke();
    }
}
