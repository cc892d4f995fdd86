/*
 * Moves this transform to one of two stored poses chosen by isLeft. SetTransform snaps there at
 * once, since a damp of 1 makes each Slerp land on the target. SetTransformAnimated runs a
 * coroutine that slerps position, rotation and scale by damp each frame until the position is
 * within 0.1, then snaps to the exact pose.
 */
using UnityEngine;
using System.Collections;

public class TransformSetter : MonoBehaviour {
    [System.Serializable]
    public struct FaceDirection
    {
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale;
    }
    public FaceDirection leftDirection;
    public FaceDirection rightDirection;

    public bool isLeft;

    public void SetTransform()
    {
        if (isLeft)
        {
            Lerp(leftDirection);
        }
        else
        {
            Lerp(rightDirection);
        }
    }

    public void SetTransformAnimated(float damp = 0.2f)
    {
        StartCoroutine(Lerp(damp));
    }

    IEnumerator Lerp(float damp = 0.2f)
    {
        if (isLeft)
        {
            yield return StartCoroutine(LerpRoutine(leftDirection, damp));
        }
        else
        {
            yield return StartCoroutine(LerpRoutine(rightDirection, damp));
        }
    }

    IEnumerator LerpRoutine(FaceDirection direction, float damp)
    {
        // Only position ends the loop; rotation and scale are made exact by the final snap.
        while (Vector3.Distance(this.transform.position, direction.position) > 0.1f)
        {
            Lerp(direction, damp);
            yield return null;
        }
        Lerp(direction);
    }

    /// <summary>
    /// damp is the fraction of the remaining gap closed per call; with 0.2 a 1-unit gap shrinks
    /// 0.8, 0.64 and so on, dropping under 0.1 after 11 frames. Vector3.Slerp on positions moves
    /// along an arc around the world origin.
    /// </summary>
    void Lerp(FaceDirection direction, float damp = 1.0f)
    {
        this.transform.position = Vector3.Slerp(this.transform.position, direction.position, damp);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(direction.rotation), damp);
        this.transform.localScale = Vector3.Slerp(this.transform.localScale, direction.scale, damp);
    }
}
