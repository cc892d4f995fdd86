/*
 * Loops a two-phase highlight on a UI Image by driving the _ShineProgress and _BurstProgress
 * floats of its material. Each cycle runs a sweep, a short pause, a burst that rises and falls,
 * then a longer pause. Start launches the loop, and PlayShine restarts it from the beginning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShineAnimator : MonoBehaviour {
    public Image image;

    Coroutine shineRoutine;

    public void Start()
    {
        PlayShine();
    }

    [ContextMenu("Play Shine")]
    public void PlayShine()
    {
        // Stopping the running loop first keeps two loops from writing the same properties.
        if (shineRoutine != null)
        {
            StopCoroutine(shineRoutine);
        }
        shineRoutine = StartCoroutine(PlayAnimation());
    }

    /// <summary>
    /// Each phase zeroes the other property so only one effect shows. Progress advances by frame
    /// time times speed, so at speed 8 a phase lasts about an eighth of a second. The final set
    /// pins the end value that the last step overshoots.
    /// </summary>
    IEnumerator AnimateShine(float speed = 1)
    {
        image.material.SetFloat("_BurstProgress", 0f);
        image.material.SetFloat("_ShineProgress", 0f);
        float progress = 0;
        while (progress < 1f)
        {
            image.material.SetFloat("_ShineProgress", progress);
            progress += Time.deltaTime * speed;
            yield return null;
        }
        image.material.SetFloat("_ShineProgress", 1f);
    }

    IEnumerator AnimateBurst(float inSpeed = 1, float outSpeed = 1)
    {
        image.material.SetFloat("_ShineProgress", 0f);
        float progress = 0;
        image.material.SetFloat("_BurstProgress", 0f);
        while (progress < 1f)
        {
            image.material.SetFloat("_BurstProgress", progress);
            progress += Time.deltaTime * inSpeed;
            yield return null;
        }
        image.material.SetFloat("_BurstProgress", 1f);
        progress = 1;
        while (progress > 0f)
        {
            image.material.SetFloat("_BurstProgress", progress);
            progress -= Time.deltaTime * outSpeed;
            yield return null;
        }
        image.material.SetFloat("_BurstProgress", 0f);
    }

    IEnumerator PlayAnimation()
    {
        while (true)
        {
            yield return StartCoroutine(AnimateShine(8.0f));
            yield return new WaitForSeconds(0.25f);
            yield return StartCoroutine(AnimateBurst(8, 8));
            yield return new WaitForSeconds(1f);
        }
    }
}
