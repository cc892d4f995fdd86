/*
 * Pairs a wake point with its right direction vector.
 */
using UnityEngine;

[System.Serializable]
public class WakeData
{
    public Vector3 point;
    public Vector3 right;

    public WakeData(Vector3 point, Vector3 right)
    {
        this.point = point;
        this.right = right;
    }
}
