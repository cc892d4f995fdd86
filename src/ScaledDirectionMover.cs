/*
 * Extends DirectionMover so that the object's scale and height follow curves over its life. Each
 * physics step turns lifespan and remainingLife into a progress value and sets the scale from the
 * three axis curves. It sets the local height to the starting height plus offset plus the height
 * curve times heightValue. A chosen sound can play when movement starts.
 */
using UnityEngine;
using Common.Audio;

public class ScaledDirectionMover : DirectionMover
{
    public AnimationCurve scaleX;
    public AnimationCurve scaleY;
    public AnimationCurve scaleZ;
    public AnimationCurve heightCurve;
    public float heightValue = 1;
    public float offset = 0;
    private float yValue;
    public float adadada;

    [SerializeField]
    private bool playSFXOnMove = true;
    [SerializeField]
    private AudioId sfxOnMove = AudioId.Tidalwave;

    protected override void Start()
    {
        base.Start();
        transform.localScale = ScaleForProgress(0);
        // The starting local height is read once here and becomes the base that every later height
        // change adds to.
        yValue = transform.localPosition.y;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Example: lifespan 4 and remainingLife 1 give (4 - 1) / 4 = 0.75, and clamping keeps the
        // result between 0 and 1.
        float lifetimeRatio = Mathf.Clamp01((lifespan - remainingLife) / lifespan);
        transform.localScale = ScaleForProgress(lifetimeRatio);

        Vector3 p = transform.localPosition;
        adadada = heightCurve.Evaluate(lifetimeRatio) * heightValue;
        transform.localPosition = new Vector3(p.x, yValue + offset + heightCurve.Evaluate(lifetimeRatio) * heightValue, p.z);
    }

    protected override void StartMove()
    {
        base.StartMove();
        if (playSFXOnMove)
        {
            AudioManager.Instance.PlaySFX(sfxOnMove);
        }
    }

    protected virtual Vector3 ScaleForProgress(float progress)
    {
        float scaleXValue = scaleX.Evaluate(progress);
        float scaleYValue = scaleY.Evaluate(progress);
        float scaleZValue = scaleZ.Evaluate(progress);
        return new Vector3(scaleXValue, scaleYValue, scaleZValue);
    }
}
