/*
 * Moves this object to the target's position plus offset, in FixedUpdate, LateUpdate or both as
 * flagged. It uses any enabled mix of instant snap, Lerp and SmoothDamp, applied in that order.
 */
using UnityEngine;

public class TestCameraFollower : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public bool fixedUpdate;
    public bool lateUpdate;
    
    public bool instant;
    public bool lerp;
    public bool smoothDamp;

    [Range(0,1)]
    public float smoothValue = 0.4f;

    private void FixedUpdate() {
        if(fixedUpdate) {
            if(instant) transform.position = target.transform.position + offset;
            // Each call covers smoothValue of the remaining gap. For example, 0.4 moves 4 units
            // across a 10-unit gap.
            if(lerp) transform.position = Vector3.Lerp(transform.position, target.transform.position + offset, smoothValue);
            if(smoothDamp) {
                // velocity starts at zero on every call, so SmoothDamp carries no speed between
                // calls.
                Vector3 velocity = Vector3.zero;
                transform.position = Vector3.SmoothDamp(transform.position, target.transform.position + offset, ref velocity, smoothValue);
            }
        }
    }

    private void LateUpdate() {
        if(lateUpdate) {
            if(instant) transform.position = target.transform.position + offset;
            if(lerp) transform.position = Vector3.Lerp(transform.position, target.transform.position + offset, smoothValue);
            if(smoothDamp) {
                Vector3 velocity = Vector3.zero;
                transform.position = Vector3.SmoothDamp(transform.position, target.transform.position + offset, ref velocity, smoothValue);
            }
        }
    }
}
