/*
 * Plays the skip animation when a tutorial tap cuts a timed tap window short:
 * TutorialManager.DidTap broadcasts a did_tap_next condition in that case, and this sets the
 * animator's skip trigger. It listens only while enabled.
 */
using Lanretor.Events;
using Lanretor.Util;
using UnityEngine;

using Tutorial;
public class SkipListener : MonoBehaviour {
    [SerializeField] private Animator animator;

    void OnEnable () {
        SingletonBehaviour<EventManager>.Instance.AddListener<TutorialConditionEvent>(DidReceiveTutorialCondition);
    }

    private void OnDisable () {
        EventManager em = SingletonBehaviour<EventManager>.Instance;
        if (em != null) {
            SingletonBehaviour<EventManager>.Instance.RemoveListener<TutorialConditionEvent>(DidReceiveTutorialCondition);
        }
    }

    private void DidReceiveTutorialCondition (TutorialConditionEvent eventData) {
        if (eventData.eventKey == "did_tap_next") {
            animator.SetTrigger("skip");
        }
    }
}
