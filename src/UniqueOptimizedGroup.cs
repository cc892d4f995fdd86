using UnityEngine;

/// <summary>
/// Marker component with no behaviour yet.
/// </summary>
public class UniqueOptimizedGroup : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
