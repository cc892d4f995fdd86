/*
 * Plays the countdown animation. On Awake it subscribes to CountdownEvent, and each event fires
 * the Animator's CountdownTrigger. The public CountdownTick and FinishedCountdown methods play the
 * tick sound and tell GameManager the countdown is done.
 */
using UnityEngine;
using Lanretor.Events;
using Lanretor.Util;
using Common.Audio;

public class CountdownCube : MonoBehaviour
{
    private Animator animator;

    public class CountdownEvent : GameEvent
    {
        public CountdownEvent () : base() {}
    }

    void Awake()
    {
        Debug.Log("Adding event listener for countdown");
        SingletonBehaviour<EventManager>.Instance.AddListener<CountdownEvent>(DidStartCountdown);
        animator = GetComponent<Animator>();
    }
    void OnDestroy()
    {
        // Removal is skipped when no EventManager instance comes back, such as when it was
        // destroyed before this object.
        EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
        if (eventManager != null) {
            eventManager.RemoveListener<CountdownEvent>(DidStartCountdown);
        }
    }

    public void DidStartCountdown (CountdownEvent evt)
    {
        animator.SetTrigger("CountdownTrigger");
    }

    public void CountdownTick()
    {
        AudioManager.Instance.PlaySFX(AudioId.CountdownTick);
    }

    public void FinishedCountdown ()
    {
        SingletonBehaviour<GameManager>.Instance.DidCountdown();
    }
}
