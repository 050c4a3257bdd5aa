// Stand-in for the Unity engine's physics, plainly: a Rigidbody moves by its velocity (forces over
// mass, drag, constraints; no gravity, no contacts), Physics.Raycast hits active BoxColliders as
// axis-aligned boxes. Trigger and collision messages are the host's to send.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None, FreezeAll }

    public class Rigidbody : Component
    {
        Vector3 _velocity, _force;
        bool _isKinematic;

        public float mass = 1;
        public float drag;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get { return _isKinematic ? Vector3.zero : _velocity; } set { _velocity = value; } }

        public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; if (value) _velocity = Vector3.zero; } }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force) { _force += force / mass; }

        /// <summary>
        /// No gravity is applied, unlike Unity, where a Rigidbody falls by default unless
        /// useGravity is turned off.
        /// </summary>
        internal void Step(float dt)
        {
            Vector3 accel = _force;
            _force = Vector3.zero;
            if (_isKinematic) return;
            _velocity += accel * dt;
            _velocity *= Mathf.Max(0, 1 - drag * dt);
            if (constraints == RigidbodyConstraints.FreezeAll) _velocity = Vector3.zero;
            transform.position += _velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Bounds WorldBounds()
        {
            Vector3 s = Vector3.Scale(transform.lossyScale, size);
            // The object's rotation is ignored and the box stays aligned to the world axes, while
            // Unity's BoxCollider turns with its object.
            return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public struct JointSpring { public float spring, damper; }

    public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }

    /// <summary>Holds the wheel's settings; its pose is its object's.</summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f, suspensionDistance = 0.3f, motorTorque, brakeTorque;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // The pose is just the object's own, with no suspension travel or wheel spin, unlike
            // Unity, which derives it from the simulated wheel.
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

        /// <summary>The hit body's transform, or the collider's when it has no Rigidbody.</summary>
        public Transform transform
        {
            get { Rigidbody rb = collider?.attachedRigidbody; return rb != null ? rb.transform : collider?.transform; }
        }
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>The nearest active, enabled BoxCollider on a layer of the mask within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (BoxCollider box in Engine.objects.ToArray().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                         .SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => b.enabled))
            {
                Bounds b = box.WorldBounds();
                // tMin starts at 0, so a ray that starts inside a box hits it at distance 0;
                // Unity's Raycast does not detect colliders the ray starts inside.
                float tMin = 0, tMax = maxDistance;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float dir = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(dir) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                if (miss || tMin >= best) continue;
                best = tMin;
                hitInfo = new RaycastHit { collider = box, distance = tMin };
            }
            return hitInfo.collider != null;
        }
    }
}
