using UnityEngine;

/// <summary>
/// Transform helpers. Global, because they are called from the global namespace and from
/// Lanretor.Recycler, which imports only UnityEngine.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Destroys every child object; as with Destroy, they go at the end of the frame.
    /// </summary>
    public static void ClearAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Destroys every child object at once (usable in edit mode, where Destroy is not allowed).
    /// </summary>
    public static void ClearAllChildrenImmediate(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
}
