/*
 * Each frame, turns this object toward the target by smoothing its forward vector, and moves it
 * part of the way there. For example, a sharkSpeed of 2 at 0.016 s per frame closes about 3% of
 * the gap.
 */
using UnityEngine;

public class TestChaser : MonoBehaviour
{
    public Transform target;
    public float rotSpeed;
    public float sharkSpeed;

    private void Update() {
        if(target != null) {
            Vector3 velocity = Vector3.zero;
            Vector3 destForwardDir = (target.transform.position - transform.position).normalized;
            Vector3 dir = Vector3.SmoothDamp(transform.forward, destForwardDir, ref velocity, rotSpeed * Time.deltaTime);
            transform.rotation = Quaternion.LookRotation(dir);
            transform.position = Vector3.Lerp(transform.position, target.position, sharkSpeed * Time.deltaTime);
        }
    }
}
