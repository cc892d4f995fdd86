// Stand-in for UnityEngine's rigid bodies and physics queries (plain: there is no collision detection).
// A Rigidbody keeps its values; AddForce changes its velocity by ForceMode at once (Force: v += F/m*dt,
// Acceleration: v += F*dt, Impulse: v += F/m, VelocityChange: v += F, with dt = Time.fixedDeltaTime); each fixed
// step of the player loop moves every non-kinematic body on an active GameObject by its velocity, after gravity
// (if useGravity) and drag. Torques turn the body with a unit inertia per unit mass. Raycasts hit nothing;
// contacts come from PhysicsContacts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2,
    }

    public class Rigidbody : Component
    {
        private static readonly List<Rigidbody> _bodies = new List<Rigidbody>();

        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        private float _mass = 1f;

        public Rigidbody()
        {
            _bodies.Add(this);
        }

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public float mass
        {
            get { return _mass; }
            set { _mass = Mathf.Max(value, 1e-7f); }
        }

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public float maxDepenetrationVelocity { get; set; } = 1e32f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                _velocity += Change(force, mode);
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                _angularVelocity += Change(transform.rotation * torque, mode);
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                _velocity += Change(force, mode);
                _angularVelocity += Change(Vector3.Cross(position - transform.position, force), mode);
            }
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return _velocity + Vector3.Cross(_angularVelocity, worldPoint - transform.position);
        }

        // The body is placed at once (the next fixed step would place it in Unity).
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        private Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return amount * (Time.fixedDeltaTime / _mass);
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return amount / _mass;
                default:
                    return amount;
            }
        }

        // One fixed step for every live body; destroyed bodies leave the list.
        internal static void StepAll(float dt)
        {
            _bodies.RemoveAll(body => body == null);
            foreach (Rigidbody body in _bodies.ToArray())
            {
                if (body != null && body.gameObject != null && body.gameObject.activeInHierarchy && !body.isKinematic)
                {
                    body.Step(dt);
                }
            }
        }

        private void Step(float dt)
        {
            if (useGravity)
            {
                _velocity += Physics.gravity * dt;
            }
            _velocity *= Mathf.Clamp01(1f - drag * dt);
            _angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += _velocity * dt;
            float speed = _angularVelocity.magnitude;
            if (speed > 1e-6f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, _angularVelocity / speed) * transform.rotation;
            }
        }
    }

    public class CharacterJoint : Component
    {
        public bool enableProjection { get; set; }
    }

    public struct RaycastHit
    {
        public float distance { get; set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Nothing is hit: there is no collision geometry.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return new RaycastHit[0];
        }
    }

    // The layers of the game's project settings: Unity's built-in ones and the project's own named layers.
    public struct LayerMask
    {
        private static readonly string[] _names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Player", "Floater", "Ragdoller", "Obstacles", "MovingObstacle",
        };

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : System.Array.IndexOf(_names, layerName);
        }
    }
}
