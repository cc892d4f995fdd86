/*
 * Pulls collectables that enter this trigger toward collectorRoot, then credits their coin value
 * and returns them to the pool when they arrive. OnTriggerEnter queues and reparents each item and
 * attaches a pooled trail, and Update moves and finishes queued items. DidTrick briefly pulses
 * this object's scale along a curve. The magnet powerup sets a fixed scale and blocks those pulses
 * until it is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using Lanretor.Recycler;
using UnityEngine;

public class CoinCollector : MonoBehaviour
{
    public Boat boat;
    public float rate;

    public float threshold = 0.5f;
    public float collectSpeed = 25f;
    public Transform collectorRoot;

    private List<Collectable> _collectedQueue;
    private int _indexIterator = 0;

    private bool magnetActive = false;

    private Vector3 trickScaleHolder = Vector3.one;
    private Coroutine trickRoutine;

    private void Start()
    {
        _collectedQueue = new List<Collectable>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        var collectable = collider.GetComponent<Collectable>();
        // The Contains check keeps an item already in flight from being queued twice if it
        // triggers again.
        if (collectable != null && !_collectedQueue.Contains(collectable))
        {
            _collectedQueue.Add(collectable);
            // Parenting makes localPosition relative to collectorRoot, so Update can pull each
            // item toward zero in that space.
            collectable.transform.SetParent(collectorRoot);

            var trail = ObjectRecycler.Instance.Spawn(collectable.trailKey);

            trail.transform.SetParent(null);

            collectable.PositionCopier.target = trail.transform;
            collectable.PositionCopier.StartCopy();
        }
    }

    private void Update()
    {
        _indexIterator = 0;

        // Items are removed inside the loop, so the index only advances when nothing was removed;
        // the next item shifts into the same slot.
        while (_indexIterator < _collectedQueue.Count)
        {
            // With collectSpeed 25 and a 0.02 s frame, an item moves 0.5 units closer per frame.
            _collectedQueue[_indexIterator].transform.localPosition = Vector3.MoveTowards(
                _collectedQueue[_indexIterator].transform.localPosition, Vector3.zero, Time.deltaTime * collectSpeed
            );

            // Compares squared lengths: the default threshold of 0.5 units is tested as a squared
            // length below 0.25.
            if (_collectedQueue[_indexIterator].transform.localPosition.sqrMagnitude < threshold * threshold)
            {
                _collectedQueue[_indexIterator].PositionCopier.StopCopy();

                var collectFeedback = ObjectRecycler.Instance.Spawn(_collectedQueue[_indexIterator].collectKey);
                collectFeedback.transform.position = _collectedQueue[_indexIterator].transform.transform.position;

                var key = _collectedQueue[_indexIterator].collectKey;

                Lanretor.Util.SingletonBehaviour<GameManager>.Instance.CollectCoin(_collectedQueue[_indexIterator].coinValue);
                _collectedQueue[_indexIterator].Recyclable.placer.Unhook();
                _collectedQueue[_indexIterator].Recyclable.Return();

                _collectedQueue.RemoveAt(_indexIterator);
            }
            else
            {
                ++_indexIterator;
            }
        }
    }

    public void Clear()
    {
    }

    public void DidTrick(float duration, float scale, AnimationCurve curve)
    {
        // Only one scale pulse runs at a time; a new trick restarts it.
        if (trickRoutine != null)
        {
            StopCoroutine(trickRoutine);
            trickRoutine = null;
        }

        if(magnetActive == false)
            trickRoutine = StartCoroutine(TrickScale(duration, scale, curve));
    }

    IEnumerator TrickScale(float duration, float scale, AnimationCurve curve)
    {
        float progress = 0f;
        while (progress < duration)
        {
            progress += Time.deltaTime;

            float norm = progress / duration;
            // A curve value of 0.5 with scale 0.4 gives a uniform scale of 1.2.
            float val = curve.Evaluate(norm) * scale + 1f;
            trickScaleHolder.x = val;
            trickScaleHolder.y = val;
            trickScaleHolder.z = val;
            transform.localScale = trickScaleHolder;
            yield return null;
        }
    }

    public void ActivateMagnetPowerup(Vector3 scale)
    {
        transform.localScale = scale;
        magnetActive = true;

        // Stops a running pulse so it cannot overwrite the magnet scale.
        if(trickRoutine != null)
        {
            StopCoroutine(trickRoutine);
            trickRoutine = null;
        }
    }

    public void DeactivateMagnetPowerup()
    {
        transform.localScale = Vector3.one;
        magnetActive = false;
    }
}
