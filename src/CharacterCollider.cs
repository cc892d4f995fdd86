using UnityEngine;

/// <summary>
/// Marks a collider on a character part, so that obstacles which hit it damage the boat it rides.
/// </summary>
public class CharacterCollider : MonoBehaviour
{
    public Damageable damageable;

    private void Awake()
    {
        // Found while the part still hangs under its boat; a detached part keeps it.
        if (damageable == null)
        {
            damageable = GetComponentInParent<Damageable>();
        }
    }
}
