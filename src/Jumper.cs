/*
 * Turns single key presses into one AddForce call on the assigned Rigidbody. The arrow keys push
 * along world left, right, forward and back by speed, and space pushes up by jumpHeight.
 */
using UnityEngine;

public class Jumper : MonoBehaviour
{
    public Rigidbody rigidbody;
    public float speed = 100f;
    public float jumpHeight = 500f;
    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding a key adds no more
        // force.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            rigidbody.AddForce(Vector3.left * speed);
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            rigidbody.AddForce(Vector3.right * speed);
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            rigidbody.AddForce(Vector3.forward * speed);
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            rigidbody.AddForce(Vector3.back * speed);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            rigidbody.AddForce(Vector3.up * jumpHeight);
        }
    }
}
