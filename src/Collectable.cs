/*
 * Data for a pickup: its coin value, pool keys for its trail and collect effect, and the
 * Recyclable and PositionCopierToCoroutine that CoinCollector drives.
 */
using Lanretor.Recycler;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Recyclable))]
[RequireComponent(typeof(PositionCopierToCoroutine))]
public class Collectable : MonoBehaviour
{
    public bool destroyOnCollect;
    public int coinValue;

    public string collectKey;
    public string trailKey;

    private Recyclable _recyclable;
    private PositionCopierToCoroutine _positionCopier;

    public Recyclable Recyclable { get { return _recyclable; } }
    public PositionCopierToCoroutine PositionCopier { get { return _positionCopier; } }

    /// <summary>
    /// Both properties return null until Start has cached these.
    /// </summary>
    private void Start()
    {
        _recyclable = GetComponent<Recyclable>();
        _positionCopier = GetComponent<PositionCopierToCoroutine>();
    }
}
