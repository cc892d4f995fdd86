using UnityEngine;

public class OptimizedRotator : MonoBehaviour
{
    public Vector3 direction;
    public Vector3 rotation;

    // Use this for initialization
    void Start()
    {
        // Accumulated Euler angles restart from zero, discarding any inspector value.
        rotation = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        rotation += direction * Time.deltaTime;
        // Every OptimizedRotator writes the same static, so with several active the last to update
        // wins.
        OptimizedRotation.rotation = Quaternion.Euler(rotation);
    }
}
