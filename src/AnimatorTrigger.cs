/*
 * Fires the Animator's "Play" or "Reset" trigger when other components ask for it.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorTrigger : MonoBehaviour
{
    private const string PLAY_TRIGGER = "Play";
    private const string RESET_TRIGGER = "Reset";

    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void Play()
    {
        // Play or ResetTrigger can be called before Start runs, so the Animator is fetched here
        // while still unset.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        animator.SetTrigger(PLAY_TRIGGER);
    }

    public void ResetTrigger()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        animator.SetTrigger(RESET_TRIGGER);
    }
}
