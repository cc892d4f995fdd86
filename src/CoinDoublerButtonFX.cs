/*
 * Caches the sibling Animator on Awake and fires its Shine trigger whenever activationEffect is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinDoublerButtonFX : MonoBehaviour
{
    private Animator _animator;

    void Awake ()
    {
        _animator = GetComponent<Animator>();
    }

    public void activationEffect ()
    {
        _animator.SetTrigger ("Shine");
    }
}
