/*
 * Every late update sets the projector's field of view from this object's height above
 * offsetHeight, shaped by the curve.
 */
using UnityEngine;

public class ShadowPositioner : MonoBehaviour
{
    public float maxHeight;
    public Projector projector;
    public AnimationCurve curve;
    public float ratio;
    public float projectorSize;
    public float scale = 60;
    public float minimum = 1;
    public float offsetHeight = 0.4f;

    void LateUpdate()
    {
        ratio = Mathf.Clamp01((transform.position.y - offsetHeight) / maxHeight);
        // Example: maxHeight 10 and y 5.4 give a ratio of 0.5; a curve value of 0.5 times a scale
        // of 60 gives 30, which is then kept between minimum and scale.
        projectorSize = Mathf.Clamp(curve.Evaluate(ratio) * scale, minimum, scale);
        projector.fieldOfView = projectorSize;
    }
}
