/*
 * Also runs in edit mode. Stores the dot product of A's and B's forward directions: 1 when
 * aligned, -1 when opposite.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestDotter : MonoBehaviour
{
    public Transform A;
    public Transform B;
    public float Dot;

    void Update()
    {
        if(A != null && B != null) {
            Dot = Vector3.Dot(A.forward, B.forward);
        }
    }
}
