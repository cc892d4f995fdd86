/*
 * Exposes parameterless methods that stop the chaser's following, switch its attack on or off, and
 * play the chomp or water splash sound effect.
 */
using UnityEngine;
using Common.Audio;

public class SharkEvent : MonoBehaviour {
	
    public Chaser chaser;

    public void BiteEvent()
    {
        
    }

    public void EndFollow()
    {
        chaser.follow = false;
    }

    public void BeginAttack()
    {
        chaser.EnableAttack(true);
    }

    public void EndAttack()
    {
        chaser.EnableAttack(false);
    }
    public void PlayChompSound()
    {
        AudioManager.Instance.PlaySFX(AudioId.Chomp);
    }
    public void PlaySplashSound()
    {
        AudioManager.Instance.PlaySFX(AudioId.WaterSplash);
    }
}
