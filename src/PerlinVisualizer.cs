/*
 * Shakes a camera for a set time by adding a Perlin-noise offset each frame, scaled over time by
 * an animation curve, and records the offsets so they can be drawn as gizmos. Shake starts
 * ShakeRoutine, which remembers the camera's start position, writes that position plus offset each
 * frame, and puts the camera back when the time is up. offset is kept in a field so that a
 * restarted shake can take it back off the camera.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PerlinVisualizer : MonoBehaviour
{
    public float perlinScale;
    public List<Vector3> vects;
    public Vector3 offset;
    public Coroutine routine;
    public AnimationCurve curve;
    public Transform cameraTransform;

    [Range(0.01f,1)]
    public float spacing = 0.5f;
    public float maxScale = 2f;
    public float shakeDuration = 3f;

    [ContextMenu("Shake Camera")]
    public void Shake()
    {
        // Restarting cancels a running shake and takes its current offset back off the camera first.
        if (routine != null) { StopCoroutine(routine); cameraTransform.position -= offset; offset = Vector3.zero; }
        routine = StartCoroutine(ShakeRoutine(shakeDuration));
    }

    public Vector3 Recalculate() {
        float fx = Time.time * perlinScale;
        
        // Both axes read the same moving x coordinate but different fixed rows of the noise, so x
        // and y move independently. Mapping the roughly 0 to 1 noise onto -1 to 1 centres the
        // shake on the camera.
        float x = Mathf.PerlinNoise(fx, 1f) * 2f - 1f;
        float y = Mathf.PerlinNoise(fx, -0.133f) * 2f - 1f;
        return new Vector3(x, y);
    }

    IEnumerator ShakeRoutine(float duration) {

        float time = 0f;
        float timeMult = 1f / duration;
        Vector3 origPos = cameraTransform.position;
        vects = new List<Vector3>();

        while(time < duration) {
            offset = Recalculate();
            // Normalised time picks the curve weight. For example, with a duration of 3 and time
            // at 1.5, the curve is read at 0.5 and the result is multiplied by maxScale.
            offset *= curve.Evaluate(Mathf.Clamp01(timeMult * time)) * maxScale;

            vects.Add(offset);
            cameraTransform.position = origPos + offset;
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        offset = Vector3.zero;
        cameraTransform.position = origPos;
        yield return null;
    }

    private void OnDrawGizmos() {
        Vector3 originPos = transform.position;
        Gizmos.color = Color.red;
        for(int i = 0; i < vects.Count; i++) {
            // Samples run left to right, spacing apart, with x (red) or y (green) as the height.
            // The white lines mark the -1, 0 and 1 levels.
            Vector3 pos = new Vector3(i * spacing, vects[i].x, 0f);
            Gizmos.DrawSphere(originPos + pos, 0.025f);
        }
        Gizmos.color = Color.green;
        for(int i = 0; i < vects.Count; i++) {
            Vector3 pos = new Vector3(i * spacing, vects[i].y, 0f);
            Gizmos.DrawSphere(originPos + pos, 0.025f);
        }
        Gizmos.color = Color.white;
        for(int i = -1; i <= 1; i++) {
            Gizmos.DrawLine(originPos + new Vector3(0,i,0), originPos + new Vector3(100f,i,0f));
        }
    }
}
