/*
 * Drives the camera from a queue of looks: the front queued look wins, or else a default rotation
 * look at a fixed offset from a shared root transform. FixedUpdate drops the front look once its
 * timed duration reaches zero and reselects currentLook. Update then applies that look, placing
 * the camera at root plus offset and damping its rotation. The bump methods add a Perlin-noise
 * shake on top. Awake must create the queue before Start's ResetSmoother clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{
    public Transform positionDeltaTransform;

    // Looking At
    public CameraLook defaultLook;
    public CameraLook currentLook;

    // Camera Looks
    public LookQueue cameraQueue;

    // Screen Ratio Management
    public bool isUltrawide;
    public Vector3 ultrawideOffset;
    public Vector3 regularOffset;

    // Movement
    public Vector3 offset;
    public Coroutine routine;
    public AnimationCurve curve;

    // Functions
    public void TransformLookAt(Transform target, float lookSpeed, Vector3 lookPosition, float positionDamp, float duration = -1f)
    {
        // A negative duration, the default, keeps the look until it is removed explicitly.
        cameraQueue.Add(new TransformLook(target, lookSpeed, lookPosition, positionDamp, duration));
    }

    public void RotationLookAt(Quaternion rotation, float lookSpeed, Vector3 lookPosition, float positionDamp, float duration = -1f)
    {
        cameraQueue.Add(new RotationLook(rotation, lookSpeed, lookPosition, positionDamp, duration));
    }

    public void RemoveAllLooks()
    {
        cameraQueue.Clear();
        currentLook = defaultLook;
    }

    public void RemoveLook()
    {
        // Removes the front look; on an empty queue List.RemoveAt throws.
        cameraQueue.Remove();

        if (cameraQueue.HasLooks())
        {
            currentLook = cameraQueue.TopLook();
        }
        else
        {
            currentLook = defaultLook;
        }
    }

    public void SetRoot(Transform root)
    {
        // rootTransform is static, so this moves the anchor for every look at once.
        CameraLook.rootTransform = root;
    }

    private void Awake()
    {
        cameraQueue = new LookQueue();
    }

    private void Start()
    {
        var ratio = Bribedex.Mobile.Device.RatioForSize(Screen.width, Screen.height);
        // ResetSmoother picks its offset from this flag, so the flag is set before that call.
        isUltrawide = ratio == Bribedex.Mobile.AspectRatio._39x18;

        ResetSmoother();
    }

    private void FixedUpdate()
    {
        cameraQueue.FixedUpdateQueue();

        if (cameraQueue.HasLooks())
        {
            currentLook = cameraQueue.TopLook();
        }
        else
        {
            currentLook = defaultLook;
        }
    }

    private void Update()
    {
        // Timed looks count down here in unscaled time, while their expiry is checked in
        // FixedUpdate.
        currentLook.UpdateLook(transform);   
    }

    public void ResetSmoother()
    {
        RemoveAllLooks();
        CameraLook.rootTransform = positionDeltaTransform;

        Vector3 lookPosition = isUltrawide ? ultrawideOffset : regularOffset;
        // A rotation damp of 0.7 means each frame closes 70% of the remaining angle.
        defaultLook = new RotationLook(transform.rotation, 0.7f, lookPosition, 0.05f);

        // Snaps the camera to the default pose at once instead of easing into it.
        defaultLook.UpdateLook(transform, instant: true);

        currentLook = defaultLook;
    }

    public void AnimateToCurrentLook()
    {
        // For two unscaled seconds this applies the current look once more per frame alongside
        // Update, doubling the easing steps.
        StartCoroutine(ReturnRoutine(2f));
    }

    private IEnumerator ReturnRoutine(float duration)
    {
        while (duration > 0)
        {
            duration -= Time.unscaledDeltaTime;
            currentLook.UpdateLook(transform);
            yield return null;
        }
    }

    public void MinorBump()
    {
        if (routine != null ) StopCoroutine(routine);

        // Restarting replaces any shake already running rather than stacking two.
        routine = StartCoroutine(ShakeRoutine(0.20f, 0.15f, 25f));
    }

    public void LongBump()
    {
        if (routine != null) StopCoroutine(routine);

        routine = StartCoroutine(ShakeRoutine(0.50f, 0.05f, 25f));
    }

    public Vector3 Recalculate(float perlinScale = 1)
    {
        float time = Time.time * perlinScale;
        // PerlinNoise gives about 0 to 1, remapped here to about -1 to 1, so a noise value of 0.75
        // becomes 0.5. The two fixed second inputs give x and y different noise paths.
        float x = Mathf.PerlinNoise(time, 1) * 2 - 1;
        float y = Mathf.PerlinNoise(time, -0.133f) * 2 - 1;

        return new Vector3(x, y, 0);
    }

    IEnumerator ShakeRoutine(float duration = 0.25f, float shakeScale = 0.5f, float perlinScale = 1)
    {
        float time = 0;

        // timeMult maps elapsed time onto 0..1 for the curve: in MinorBump, 0.1 s into 0.2 s
        // samples the curve at 0.5.
        float timeMult = 1f / duration;
        while (time < duration)
        {
            offset = Recalculate(perlinScale);
            offset *= curve.Evaluate(Mathf.Clamp01(timeMult * time)) * shakeScale;
            // Coroutines resume after Update, so the offset lands on the position Update just set
            // and the next Update replaces it; shakes do not drift the camera.
            transform.position += offset;
            time += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }
}

public class LookQueue
{
    List<CameraLook> queue;

    CameraLook topLook;

    public LookQueue()
    {
        queue = new List<CameraLook>();
    }

    public CameraLook TopLook()
    {
        // Throws on an empty queue; callers check HasLooks first.
        return queue[0];
    }

    public bool HasLooks()
    {
        return queue.Count > 0;
    }

    public void Add(CameraLook look)
    {
        queue.Add(look);
    }

    public void Remove()
    {
        queue.RemoveAt(0);
    }

    public void Clear()
    {
        queue.Clear();
    }

    public void FixedUpdateQueue()
    {
        if (queue.Count > 0)
        {
            topLook = queue[0];

            // CameraLook clamps counted-down durations to exactly 0, so this equality catches
            // expiry, and negative durations never match.
            if (topLook.duration == 0)
            {
                Remove();
            }
        }
    }
}

[System.Serializable]
public class CameraLook
{
    /// <summary>
    /// Shared by all looks; SetRoot and ResetSmoother assign it.
    /// </summary>
    public static Transform rootTransform;

    public Vector3 targetOffset;
    public float positionDamp;

    public float duration = -1f;
    public float maxSpeed = 50f;

    public CameraLook(Vector3 offset, float positionDamp, float duration = -1f)
    {
        targetOffset = offset;
        this.positionDamp = positionDamp;
        this.duration = duration;
    }

    public virtual void UpdateLook(Transform cameraTransform, bool instant = false)
    {
        if (duration > 0)
        {
            duration -= Time.unscaledDeltaTime;
            // With 0.05 s left and a 0.1 s frame the duration becomes -0.05, which is clamped to 0
            // so the queue's zero check removes the look.
            if (duration < 0)
            {
                duration = 0;
            }
        }

        cameraTransform.position = rootTransform.position + targetOffset;
    }
}

[System.Serializable]
public class RotationLook : CameraLook
{
    public Quaternion rotation;
    public float rotationDamp;

    public RotationLook(Quaternion rotation, float rotationDamp,
        Vector3 position, float positionDamp,
        float duration = -1) : base(position, positionDamp, duration)
    {
        this.rotation = rotation;
        this.rotationDamp = rotationDamp;
    }

    public override void UpdateLook(Transform cameraTransform, bool instant = false)
    {
        // Position always comes from the base; instant only affects rotation here.
        base.UpdateLook(cameraTransform, false);

        if (instant)
        {
            cameraTransform.rotation = rotation;
        }
        else
        {
            cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, rotation, rotationDamp);
        }
    }
}

[System.Serializable]
public class TransformLook : CameraLook
{
    public Transform target;
    public float lookDamp;

    public TransformLook(Transform target, float lookDamp,
        Vector3 position, float positionDamp,
        float duration = -1) : base(position, positionDamp, duration)
    {
        this.target = target;
        this.lookDamp = lookDamp;
    }

    public override void UpdateLook(Transform cameraTransform, bool instant = false)
    {
        base.UpdateLook(cameraTransform, false);

        var velocity = Vector3.zero;

        var lookPosition = cameraTransform.position + cameraTransform.forward;
        var directionToTarget = (target.position - cameraTransform.position).normalized;

        // Eases the forward vector toward the target direction over lookDamp seconds of unscaled
        // time, then LookAt turns the camera to face it.
        var lookDirection = Vector3.SmoothDamp(cameraTransform.forward, directionToTarget,
            ref velocity, lookDamp, Mathf.Infinity, Time.unscaledDeltaTime);

        cameraTransform.LookAt(cameraTransform.position + lookDirection);
    }
}
