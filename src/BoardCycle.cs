/*
 * Every frame, moves the object back to z = range.x once its z passes range.y, and pushes it with
 * constantForce if it has a Rigidbody.
 */
using UnityEngine;

public class BoardCycle : MonoBehaviour
{
    public GameObject obj;
    public Vector2 range;
    public Vector3 constantForce;
    private void Update() 
    {
        if (obj.transform.position.z > range.y) {
            Vector3 newPos = obj.transform.position;
            newPos.z = range.x;   
            obj.transform.position = newPos;
        }
        if (obj.GetComponent<Rigidbody>() != null) {
            obj.GetComponent<Rigidbody>().AddForce(constantForce, ForceMode.Force);
        }
    }
}
