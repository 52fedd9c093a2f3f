// Stand-in for Unity's physics (UnityEngine): Rigidbody integration on each fixed step, layer collision matrix, rays onto colliders' bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public class Rigidbody : Component
    {
        Vector3 pendingDeltaV;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; } set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; } }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public float sleepVelocity { get; set; } = 0.14f;
        public float sleepAngularVelocity { get; set; } = 0.14f;
        public int solverIterationCount { get; set; } = 6;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public Rigidbody() { Physics.bodies.Add(this); }
        internal override void OnDestroying() { Physics.bodies.Remove(this); }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingDeltaV += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: pendingDeltaV += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: pendingDeltaV += force / mass; break;
                case ForceMode.VelocityChange: pendingDeltaV += force; break;
            }
        }
        /// <summary>
        /// Sets the transform at once, whereas Unity applies MovePosition during the next physics
        /// step; MoveRotation below does the same with the rotation.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        /// <summary>
        /// Sleeping here is only a velocity test at the moment of the call, and WakeUp does
        /// nothing, whereas Unity keeps a sleep state that WakeUp clears.
        /// </summary>
        public bool IsSleeping() { return isKinematic || velocity.sqrMagnitude < sleepVelocity * sleepVelocity && pendingDeltaV == Vector3.zero; }
        public void WakeUp() { }
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }

        internal void Integrate(float dt)
        {
            if (isKinematic || gameObjectValue == null || !gameObjectValue.live) { pendingDeltaV = Vector3.zero; return; }
            var v = velocity;
            if (useGravity) v += Physics.gravity * dt;
            v += pendingDeltaV;
            pendingDeltaV = Vector3.zero;
            v *= 1f / (1f + drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            transform.position += v * dt;
            var w = angularVelocity * (1f / (1f + angularDrag * dt));
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            angularVelocity = w;
            if (w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public static class Physics
    {
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly uint[] ignoreMatrix = new uint[32];
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        internal static void ResetState()
        {
            bodies.Clear();
            Array.Clear(ignoreMatrix, 0, 32);
            gravity = new Vector3(0, -9.81f, 0);
        }
        /// <summary>
        /// This step only moves each body by its own velocity, with no contacts, no collision or
        /// trigger messages and no use of the layer matrix, all of which Unity's step has.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var b in bodies.ToArray()) if (!b.destroyed) b.Integrate(dt);
        }
        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("layer numbers must be between 0 and 31");
            if (ignore) { ignoreMatrix[layer1] |= 1u << layer2; ignoreMatrix[layer2] |= 1u << layer1; }
            else { ignoreMatrix[layer1] &= ~(1u << layer2); ignoreMatrix[layer2] &= ~(1u << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignoreMatrix[layer1] & (1u << layer2)) != 0; }
        // The nearest enabled collider of an active object that the ray enters (by its bounds), past the Ignore Raycast layer (2) as the default mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.gameObject.layer == 2) continue;
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int a = 0; a < 3; a++)
                {
                    float o = ray.origin[a], d = ray.direction[a];
                    if (Math.Abs(d) < 1e-9f) { if (o < b.min[a] || o > b.max[a]) far = -1; continue; }
                    float t1 = (b.min[a] - o) / d, t2 = (b.max[a] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far || near < 0 || near >= best) continue;
                best = near;
                // The hit point is where the ray enters the axis-aligned bounds rather than the
                // shape, and the normal is just the reversed ray direction, whereas Unity reports
                // the surface point and its normal.
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(near), normal = -ray.direction, distance = near };
            }
            return hitInfo.collider != null;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        /// <summary>
        /// A collider with no override of its own, SphereCollider included, has zero-size bounds at
        /// its transform's position, so radius and center are ignored for rays here, whereas
        /// Unity's bounds enclose the collider's shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public override Bounds bounds
        {
            get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)))); }
        }
    }
}
