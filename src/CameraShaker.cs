using UnityEngine;

/// <summary>
/// Has no behaviour, so adding it to an object changes nothing.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
