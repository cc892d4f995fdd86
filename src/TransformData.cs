/*
 * Serializable position, rotation and scale vectors that default to zero position and rotation
 * with unit scale. Copy builds a new instance from the same Vector3 values, which
 * PrefabItemData.Copy relies on.
 */
using System;
using UnityEngine;

[Serializable]
public class TransformData
{
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 scale;

    public TransformData()
    {
        position = Vector3.zero;
        rotation = Vector3.zero;
        scale = Vector3.one;
    }

    public TransformData(Vector3 position, Vector3 rotation, Vector3 scale)
    {
        this.position = position;
        this.rotation = rotation;
        this.scale = scale;
    }

    public static TransformData Default
    {
        get
        {
            TransformData data = new TransformData();
            // Default sets again the same values the parameterless constructor already assigns.
            data.position = data.rotation = Vector3.zero;
            data.scale = Vector3.one;

            return data;
        }
    }

    public TransformData Copy()
    {
        return new TransformData(position, rotation, scale);
    }
}
