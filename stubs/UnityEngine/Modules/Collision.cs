// Stand-in for UnityEngine's colliders and contacts (plain: there is no collision detection). Colliders keep
// their values; a contact is delivered by the host or a test through PhysicsContacts, as the physics engine
// would report it.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        internal Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // The point of the collider's world-space box nearest to the given point.
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 min;
            Vector3 max;
            WorldBox(out min, out max);
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }

        // A collider without a shape of its own is taken as the point at its transform.
        internal virtual void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) * 0.5f;
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public bool convex { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }

        // Points from the other collider towards the receiver.
        public Vector3 normal { get; internal set; }
    }

    // A contact as seen by one side: collider and gameObject are the other side's.
    public class Collision
    {
        internal Collision(Collider self, Collider other)
        {
            collider = other;
            Vector3 selfPosition = self.transform.position;
            Vector3 otherPosition = other.transform.position;
            Vector3 normal = (selfPosition - otherPosition).normalized;
            contacts = new[] { new ContactPoint { point = (selfPosition + otherPosition) * 0.5f, normal = normal == Vector3.zero ? Vector3.up : normal } };
            relativeVelocity = VelocityOf(other) - VelocityOf(self);
        }

        public Collider collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public ContactPoint[] contacts { get; }

        public Vector3 relativeVelocity { get; }

        private static Vector3 VelocityOf(Collider c)
        {
            Rigidbody body = c.attachedRigidbody;
            return body != null ? body.velocity : Vector3.zero;
        }
    }

    // Host-facing: reports that two objects touch, as the physics engine would. Each object is given by a
    // GameObject carrying a Collider (the first Collider on it is used). Nothing is delivered, and false is
    // returned, when either collider is disabled or its GameObject is inactive. The message goes, by
    // reflection, to the active and enabled MonoBehaviours on each collider's GameObject and, if different, on
    // the GameObject of the Rigidbody found in its parents; each side receives the other side's Collider (for
    // triggers) or a Collision describing the other side (one contact point midway between the two
    // transforms, its normal pointing from the other side to the receiver; relativeVelocity = the other
    // body's velocity minus the receiver's). As with Unity's messages, a receiver's exception is logged and a
    // receiver that returns an IEnumerator runs as a coroutine.
    public static class PhysicsContacts
    {
        // OnTriggerEnter if either collider is a trigger, else OnCollisionEnter.
        public static bool Touch(GameObject a, GameObject b)
        {
            return ColliderOf(a).isTrigger || ColliderOf(b).isTrigger ? Trigger(a, b) : Collide(a, b);
        }

        public static bool Trigger(GameObject a, GameObject b)
        {
            return Deliver(a, b, "OnTriggerEnter", true);
        }

        public static bool TriggerExit(GameObject a, GameObject b)
        {
            return Deliver(a, b, "OnTriggerExit", true);
        }

        public static bool Collide(GameObject a, GameObject b)
        {
            return Deliver(a, b, "OnCollisionEnter", false);
        }

        public static bool CollideExit(GameObject a, GameObject b)
        {
            return Deliver(a, b, "OnCollisionExit", false);
        }

        private static bool Deliver(GameObject a, GameObject b, string message, bool trigger)
        {
            Collider ca = ColliderOf(a);
            Collider cb = ColliderOf(b);
            if (!Live(ca) || !Live(cb))
            {
                return false;
            }
            object forA = trigger ? (object)cb : new Collision(ca, cb);
            object forB = trigger ? (object)ca : new Collision(cb, ca);
            SendToSide(ca, message, forA);
            SendToSide(cb, message, forB);
            return true;
        }

        private static Collider ColliderOf(GameObject g)
        {
            Collider c = g.GetComponent<Collider>();
            if (c == null)
            {
                throw new ArgumentException("The GameObject " + g.name + " has no Collider.");
            }
            return c;
        }

        private static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static void SendToSide(Collider receiver, string message, object argument)
        {
            Rigidbody body = receiver.attachedRigidbody;
            Send(receiver.gameObject, message, argument);
            if (body != null && body.gameObject != receiver.gameObject)
            {
                Send(body.gameObject, message, argument);
            }
        }

        private static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null && behaviour.isActiveAndEnabled)
                {
                    MessageSender.Call(behaviour, message, argument);
                }
            }
        }
    }
}
