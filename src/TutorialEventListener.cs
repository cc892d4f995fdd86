/*
 * Invokes a UnityEvent when a TutorialConditionEvent with a matching eventKey arrives, ignoring
 * events during the first waitTime seconds after the component is enabled.
 */
using UnityEngine;
using Lanretor.Events;
using UnityEngine.Events;
using Lanretor.Util;
using Tutorial;

public class TutorialEventListener : MonoBehaviour
{
    public string eventKey;
    
    public UnityEvent onTutorialTrigger;

    private float lastTriggeredTime;

    public float waitTime = 0.3f;

    void OnEnable() {
        SingletonBehaviour<EventManager>.Instance.AddListener<TutorialConditionEvent>(EventListener);
        lastTriggeredTime = Time.unscaledTime;
    }

    void OnDisable() {
        EventManager instance = SingletonBehaviour<EventManager>.Instance;
        if (instance != null) {
            instance.RemoveListener<TutorialConditionEvent>(EventListener);
        }
    }

    public void EventListener(TutorialConditionEvent conditionEvent) {
        if (eventKey == conditionEvent.eventKey) {
            // lastTriggeredTime is set only in OnEnable, so this is a grace period, not a
            // cooldown: if the component is enabled at 10.0 with a waitTime of 0.3, events are
            // ignored until after 10.3. Unscaled time keeps the period running while the game is
            // paused.
            if (lastTriggeredTime + waitTime < Time.unscaledTime) {
                if (onTutorialTrigger != null) {
                    onTutorialTrigger.Invoke();
                }
            }
        }
    }
}
