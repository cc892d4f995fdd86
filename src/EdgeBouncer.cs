/*
 * When the boat touches an object that carries a CollisionForwarder while the boat is alive, this
 * pushes the boat's body along a fixed direction, on contact enter and on every contact stay. It
 * also spawns a bump effect at the first contact point, unless the previous bump was less than
 * bumpTime seconds ago.
 */
using UnityEngine;
using Lanretor.Recycler;

public class EdgeBouncer : MonoBehaviour
{
	// Public properties

	public DragBoat boat;
	public Rigidbody boatBody;
	public float force;
	public Vector3 direction;

	private float lastBumpTime;
	public float bumpTime = 0.2f;

	public string bumpEffectKey = "particle_bump_effect";

	public void OnCollisionEnter(Collision collision)
	{
		GameObject obj = collision.gameObject;
		CollisionForwarder forwarder = obj.GetComponent<CollisionForwarder> ();
		if (forwarder && boat.isAlive)
		{
			Vector3 origin = collision.contacts[0].point;
			Vector3 contactNormal = collision.contacts[0].normal;
			Debug.DrawRay(collision.contacts[0].point, contactNormal * 5.0f, Color.red, 2.0f);
			Bump(force, collision);
		}
	}

	public void OnCollisionStay(Collision collision)
	{
		GameObject obj = collision.gameObject;
		CollisionForwarder forwarder = obj.GetComponent<CollisionForwarder>();
		if (forwarder && boat.isAlive)
		{
			Bump(force, collision);
		}
	}

	public void Bump(float forceValue, Collision collision)
    {
		ContactPoint cp = collision.contacts[0];
		
		// VelocityChange ignores mass, so each contact frame adds direction times force straight
		// to the velocity.
		boatBody.AddForce(direction * forceValue, ForceMode.VelocityChange);

		if (lastBumpTime + bumpTime < Time.time)
		{
			GameObject spawnObject = ObjectRecycler.Instance.Spawn(bumpEffectKey);
			spawnObject.transform.position = cp.point;
            spawnObject.transform.forward = direction;
		}

        // This is updated on every bump, so unbroken contact keeps suppressing the effect. A new
        // effect appears only after a gap longer than bumpTime.
        lastBumpTime = Time.time;
    }
}
