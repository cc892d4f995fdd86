/*
 * Serializable box-collider shape (center and size) that defaults to a unit cube at the origin.
 * Copy returns a new instance, so PrefabCreatorData.Copy can duplicate it without sharing the
 * object.
 */
using System;
using UnityEngine;

[Serializable]
public class BoxColliderData
{
    public Vector3 center;
    public Vector3 size;

    public BoxColliderData()
    {
        center = Vector3.zero;
        size = Vector3.one;
    }

    public BoxColliderData(Vector3 center, Vector3 size)
    {
        this.center = center;
        this.size = size;
    }

    public static BoxColliderData Default
    {
        get { return new BoxColliderData()
            {
                center = Vector3.zero,
                size = Vector3.one
            };
        }
    }

    public BoxColliderData Copy()
    {
        return new BoxColliderData(center, size);
    }
}
