// Stands in for the Unity engine's physics, plainly. It leaves out: colliders' shapes and
// rotation (each collider is a world-axis box around its object's position), bounce, friction,
// push-out and resting contact (a solid contact only stops the moving body), linear drag,
// interpolation, joints' forces and compound colliders on children. A body sleeps, as if resting
// on its platform, until a force, a torque or a velocity first reaches it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        const float MaxAngularVelocity = 7, AngularDrag = 0.05f;

        public float mass = 1;
        public bool useGravity = true;
        Vector3 linear, angular, force, torque;
        internal bool sleeping = true;

        public Vector3 velocity { get { return linear; } set { linear = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return angular; } set { angular = value; sleeping = false; } }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) linear += f / mass;
            else force += f;
            sleeping = false;
        }

        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) angular += t / Inertia();
            else torque += t;
            sleeping = false;
        }

        /// <summary>A solid cylinder about a cross axis, from the body's capsule; mass alone without one.</summary>
        float Inertia()
        {
            var capsule = GetComponent<CapsuleCollider>();
            return capsule == null ? mass : mass * (3 * capsule.radius * capsule.radius + capsule.height * capsule.height) / 12;
        }

        internal void Step(float dt)
        {
            linear += force * (dt / mass);
            if (useGravity) linear += new Vector3(0, -9.81f, 0) * dt;
            angular += torque * (dt / Inertia());
            force = torque = Vector3.zero;
            if (angular.magnitude > MaxAngularVelocity) angular = angular * (MaxAngularVelocity / angular.magnitude);
            angular = angular * (1 - AngularDrag * dt);
            transform.position = transform.position + linear * dt;
            float turn = angular.magnitude * dt * 180 / 3.14159265f;
            if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angular) * transform.rotation;
        }

        internal void Stop() { linear = angular = Vector3.zero; }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual Vector3 HalfSize { get { return Vector3.zero; } }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position, ha = HalfSize, hb = other.HalfSize;
            return Mathf.Abs(a.x - b.x) < ha.x + hb.x && Mathf.Abs(a.y - b.y) < ha.y + hb.y && Mathf.Abs(a.z - b.z) < ha.z + hb.z;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 HalfSize { get { return new Vector3(radius, radius, radius); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize { get { return size / 2; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 HalfSize { get { return new Vector3(radius, height / 2, radius); } }
    }

    /// <summary>What a body touched: the other object's collider and object.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    internal static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        /// <summary>
        /// Moves every awake body, then sends the contacts that begin: triggers first, then solid
        /// ones, which stop the moving body before OnCollisionEnter. Once per overlap.
        /// </summary>
        internal static void Step(float dt)
        {
            var active = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            var colliders = active.SelectMany(g => g.components.OfType<Collider>()).Where(c => !c.destroyed).ToList();
            var bodies = active.Select(g => g.GetComponent<Rigidbody>()).Where(rb => rb != null && !rb.sleeping).ToList();
            foreach (var rb in bodies) rb.Step(dt);
            touching.RemoveWhere(pair => !colliders.Contains(pair.Item1) || !colliders.Contains(pair.Item2) || !pair.Item1.Overlaps(pair.Item2));
            foreach (bool triggers in new[] { true, false })
                foreach (var rb in bodies)
                    foreach (var own in colliders.Where(c => c.gameObject == rb.gameObject).ToList())
                        foreach (var other in colliders.Where(c => c.gameObject != rb.gameObject && (own.isTrigger || c.isTrigger) == triggers).ToList())
                        {
                            if (own.destroyed || other.destroyed || !own.Overlaps(other)) continue;
                            var key = own.GetHashCode() < other.GetHashCode() ? (own, other) : (other, own);
                            if (!touching.Add(key)) continue;
                            if (triggers)
                            {
                                Engine.SendToObject(other.gameObject, "OnTriggerEnter", own);
                                Engine.SendToObject(own.gameObject, "OnTriggerEnter", other);
                            }
                            else
                            {
                                rb.Stop();
                                Engine.SendToObject(other.gameObject, "OnCollisionEnter", new Collision { collider = own });
                                Engine.SendToObject(own.gameObject, "OnCollisionEnter", new Collision { collider = other });
                            }
                        }
        }
    }
}
