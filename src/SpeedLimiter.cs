using UnityEngine;

/// <summary>
/// Caches the Rigidbody, which RequireComponent guarantees is present.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class SpeedLimiter : MonoBehaviour
{
    public Rigidbody rigidBody;

    // Start is called before the first frame update
    void Start()
    {
        this.rigidBody = GetComponent<Rigidbody>();
    }
}
