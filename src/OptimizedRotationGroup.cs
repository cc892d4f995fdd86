/*
 * A component holding a single key string, with no behaviour of its own.
 */
using UnityEngine;

public class OptimizedRotationGroup : MonoBehaviour
{
    public string key;
}
