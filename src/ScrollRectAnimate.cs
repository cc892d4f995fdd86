/*
 * After a quarter-second delay, snaps the scroll content to y=1800, then eases it to y=-10 over
 * half a second with an exponential ease-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectAnimate : MonoBehaviour
{
    private ScrollRect _scrollRect;
    private RectTransform _contentRect;

    void Start() {
        _scrollRect = GetComponent<ScrollRect>();
        _contentRect = _scrollRect.content;
    }

    public void ScrollUpAnimate() {
        StartCoroutine(scrollUpCoroutine());
    }

    /// <summary>
    /// Gives 0 at t=0, 0.96875 at t=0.5 and exactly 1 at t=1. The special case is needed because
    /// the formula alone yields about 0.999 at t=1.
    /// </summary>
    private float easeExpoOut(float t) {
        return t==1 ? 1 : -Mathf.Pow(2, -10 * t) + 1;        
    }

    private IEnumerator scrollUpCoroutine() {
        yield return new WaitForSeconds(0.25f);
        Vector3 startPos = _contentRect.localPosition; 
        startPos.y = 1800;
        _contentRect.localPosition = startPos;
        Vector3 endPos = startPos;
        endPos.y = -10;

        float seconds = 0;
        float duration = 0.5f;
        // The last frame's t usually exceeds 1, where the ease returns just under 1 (0.9995 at
        // t=1.1). The content therefore lands within a small fraction of a unit of -10.
        while(seconds < duration) {
            seconds  += Time.deltaTime;
            _contentRect.localPosition = Vector3.Lerp(startPos, endPos, easeExpoOut(seconds/duration));
            yield return new WaitForEndOfFrame();
        }


        yield return null;

    }
}
