/*
 * Invokes a UnityEvent after a configurable wait, in either scaled or unscaled time, and
 * separately invokes a reset event on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class DelayedEvent : MonoBehaviour {
    public float waitTime;
    public bool realTime;
    public UnityEvent delayedEvent;
    public UnityEvent resetEvent;
    Coroutine waitRoutine;
    public void PlayEvent() {
        // Calling again restarts the wait instead of queuing a second invocation.
        if (waitRoutine != null) {
            StopCoroutine(waitRoutine);
        }
        waitRoutine = StartCoroutine(WaitRoutine(waitTime));
    }
    IEnumerator WaitRoutine(float waitDuration) {
        if (realTime) {
            // Real time ignores Time.timeScale, so the event still fires while the game is paused
            // at scale 0.
            yield return new WaitForSecondsRealtime(waitDuration);
        } else {
            yield return new WaitForSeconds(waitDuration);
        }
        if (delayedEvent != null) {
            delayedEvent.Invoke();
        }
    }
    public void OnReset() {
        // Does not stop a pending wait, so the delayed event can still fire after a reset.
        if (resetEvent != null) {
            resetEvent.Invoke();
        }
    }
}
