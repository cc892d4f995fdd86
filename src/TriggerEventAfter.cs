/*
 * Invokes a UnityEvent a set number of seconds after Trigger is called; calling Trigger again
 * stops the pending wait and starts over, so only the latest call fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerEventAfter : MonoBehaviour
{
    public float time;
    public UnityEvent triggerEvent;

    private Coroutine routine;

    public void Trigger()
    {
        if (routine != null)
        {
            StopCoroutine(routine);
        }

        routine = StartCoroutine(WaitTrigger(time));
    }

    private IEnumerator WaitTrigger(float duration)
    {
        yield return new WaitForSeconds(duration);

        if (triggerEvent != null)
        {
            triggerEvent.Invoke();
        }
    }
}
