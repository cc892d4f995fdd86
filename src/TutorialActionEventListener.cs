/*
 * Base class for components that react to TutorialActionEvents. While enabled it is registered
 * with the EventManager, and it passes to LoadEvent only the events whose eventKey equals
 * listenKey. Subclasses set listenKey, for example in Awake, which Unity runs before OnEnable.
 */
using UnityEngine;
using Lanretor.Events;
using UnityEngine.Events;
using Lanretor.Util;
using Tutorial;

public abstract class TutorialActionEventListener : MonoBehaviour {

    protected string listenKey;

    protected virtual void Awake()
    {
        
    }

    void OnEnable() {
        SingletonBehaviour<EventManager>.Instance.AddListener<TutorialActionEvent>(ListenActionEvent);
    }

    void OnDisable() {
        EventManager instance = SingletonBehaviour<EventManager>.Instance;
        if (instance != null) {
            instance.RemoveListener<TutorialActionEvent>(ListenActionEvent);
        }
    }

    void ListenActionEvent(TutorialActionEvent actionEvent) {
        if (listenKey == actionEvent.eventKey) {
            LoadEvent(actionEvent);
        }
    }

    protected virtual void LoadEvent(TutorialActionEvent evt) {
        
    }
}
