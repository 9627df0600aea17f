// Stand-in for the Unity engine's physics: Rigidbody, box and sphere colliders, collision and
// trigger messages, and Physics.Raycast. Plain: spheres fall, rest on and slide down solid boxes. It renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
    }

    public class Rigidbody : Component
    {
        internal bool mSleeping;

        public Vector3 velocity { get; set; }
        /// <summary>
        /// Simulate never reads this, so bodies never turn here, whereas Unity integrates the
        /// angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            mSleeping = false;
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Sets the transform at once, whereas Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }

        /// <summary>
        /// Bodies only go to sleep through this call, whereas Unity also puts slow bodies to sleep
        /// by itself.
        /// </summary>
        public void Sleep()
        {
            mSleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp() { mSleeping = false; }

        public bool IsSleeping() { return mSleeping; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal bool Usable { get { return !m_Destroyed && enabled && gameObject.activeInHierarchy; } }

        // The nearest point of the shape to p, and whether p is inside it.
        internal virtual Vector3 Closest(Vector3 p, out bool inside)
        {
            inside = false;
            return p;
        }

        // Distance along a unit direction to the first hit from outside.
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        void World(out Vector3 c, out Quaternion rot, out Vector3 half)
        {
            Transform t = transform;
            c = t.TransformPoint(center);
            rot = t.rotation;
            Vector3 s = t.lossyScale;
            half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
        }

        internal override Vector3 Closest(Vector3 p, out bool inside)
        {
            World(out Vector3 c, out Quaternion rot, out Vector3 half);
            Vector3 local = Quaternion.Inverse(rot) * (p - c);
            Vector3 clamped = new Vector3(
                Mathf.Clamp(local.x, -half.x, half.x),
                Mathf.Clamp(local.y, -half.y, half.y),
                Mathf.Clamp(local.z, -half.z, half.z));
            inside = clamped == local;
            if (inside)
            {
                // The centre is inside: the nearest face.
                Vector3 gap = new Vector3(half.x - Math.Abs(local.x), half.y - Math.Abs(local.y), half.z - Math.Abs(local.z));
                if (gap.x <= gap.y && gap.x <= gap.z)
                {
                    clamped.x = local.x < 0 ? -half.x : half.x;
                }
                else if (gap.y <= gap.z)
                {
                    clamped.y = local.y < 0 ? -half.y : half.y;
                }
                else
                {
                    clamped.z = local.z < 0 ? -half.z : half.z;
                }
            }
            return c + rot * clamped;
        }

        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            World(out Vector3 c, out Quaternion rot, out Vector3 half);
            Quaternion inv = Quaternion.Inverse(rot);
            Vector3 o = inv * (origin - c);
            Vector3 d = inv * dir;
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] hs = { half.x, half.y, half.z };
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            distance = 0;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (Math.Abs(os[i]) > hs[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i];
                float t2 = (hs[i] - os[i]) / ds[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                    sign = ds[i] > 0 ? -1 : 1;
                }
                tmax = Math.Min(tmax, t2);
            }
            if (axis < 0 || tmin > tmax || tmin < 0)
            {
                return false;
            }
            Vector3 n = Vector3.zero;
            if (axis == 0)
            {
                n.x = sign;
            }
            else if (axis == 1)
            {
                n.y = sign;
            }
            else
            {
                n.z = sign;
            }
            distance = tmin;
            normal = rot * n;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override Vector3 Closest(Vector3 p, out bool inside)
        {
            Vector3 c = worldCenter;
            float r = worldRadius;
            Vector3 d = p - c;
            inside = d.sqrMagnitude <= r * r;
            return d.sqrMagnitude < 1e-12f ? c + new Vector3(0, r, 0) : c + d.normalized * r;
        }

        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Vector3 c = worldCenter;
            float r = worldRadius;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir);
            float q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            distance = 0;
            normal = Vector3.zero;
            if (q <= 0 || disc < 0)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(disc);
            if (distance < 0)
            {
                return false;
            }
            normal = (origin + dir * distance - c).normalized;
            return true;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Gravity is fixed here and has no setter, whereas Unity's Physics.gravity starts at this
        /// value and can be changed.
        /// </summary>
        static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);
        const float Skin = 0.01f;

        static Dictionary<(Collider, Collider), ContactPoint> s_contacts = new Dictionary<(Collider, Collider), ContactPoint>();
        static List<(Collider, Collider)> s_overlaps = new List<(Collider, Collider)>();

        internal static void Clear()
        {
            s_contacts.Clear();
            s_overlaps.Clear();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
        }

        // Solid colliders of active objects whose layer is in the mask; the nearest hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0)
            {
                return false;
            }
            bool hit = false;
            float best = maxDistance;
            foreach (Collider c in PlayerLoop.colliders)
            {
                // Triggers are always skipped here, whereas Unity's default query setting lets
                // raycasts hit trigger colliders.
                if (c.isTrigger || !c.Usable || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.Raycast(origin, dir, out float d, out Vector3 n) && d <= best)
                {
                    best = d;
                    hit = true;
                    hitInfo = new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c };
                }
            }
            return hit;
        }

        static SphereCollider SphereOf(Rigidbody body)
        {
            foreach (Component c in body.gameObject.mComponents)
            {
                if (c is SphereCollider s && !s.m_Destroyed && s.enabled)
                {
                    return s;
                }
            }
            return null;
        }

        static bool Owns(Rigidbody body, Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.mParent)
            {
                if (ReferenceEquals(t, body.transform))
                {
                    return true;
                }
            }
            return false;
        }

        // One fixed step: gravity, motion, push-out from solid boxes, then the messages.
        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> all = new List<Collider>(PlayerLoop.colliders);
            List<Rigidbody> bodies = new List<Rigidbody>(PlayerLoop.bodies);
            Dictionary<(Collider, Collider), ContactPoint> contacts = new Dictionary<(Collider, Collider), ContactPoint>();
            foreach (Rigidbody body in bodies)
            {
                if (body.m_Destroyed || body.isKinematic || body.mSleeping || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                // Only the body's first enabled SphereCollider moves and collides, and only
                // against non-trigger boxes that are not its own. Bodies without a sphere never
                // move. Unity simulates every collider shape, including sphere against sphere and
                // moving boxes.
                SphereCollider sphere = SphereOf(body);
                if (sphere == null)
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += Gravity * dt;
                }
                float r = sphere.worldRadius;
                Transform t = body.transform;
                int n = (int)Math.Ceiling((body.velocity * dt).magnitude / Math.Max(r * 0.5f, 1e-3f));
                n = Math.Clamp(n, 1, 50);
                for (int i = 0; i < n; i++)
                {
                    t.position += body.velocity * (dt / n);
                    if (sphere.isTrigger)
                    {
                        continue;
                    }
                    foreach (Collider box in all)
                    {
                        if (box is BoxCollider && !box.isTrigger && box.Usable && !Owns(body, box))
                        {
                            Resolve(body, sphere, box, r, contacts);
                        }
                    }
                }
            }
            Dictionary<(Collider, Collider), ContactPoint> previous = s_contacts;
            s_contacts = contacts;
            foreach (KeyValuePair<(Collider, Collider), ContactPoint> pair in contacts)
            {
                string message = previous.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                SendCollision(message, pair.Key.Item1, pair.Key.Item2, pair.Value);
            }
            foreach (KeyValuePair<(Collider, Collider), ContactPoint> pair in previous)
            {
                if (!contacts.ContainsKey(pair.Key) && pair.Key.Item1.Usable && pair.Key.Item2.Usable)
                {
                    SendCollision("OnCollisionExit", pair.Key.Item1, pair.Key.Item2, pair.Value);
                }
            }
            Triggers(all, bodies);
        }

        static void Resolve(Rigidbody body, SphereCollider sphere, Collider box, float r, Dictionary<(Collider, Collider), ContactPoint> contacts)
        {
            Vector3 c = sphere.worldCenter;
            Vector3 p = box.Closest(c, out bool inside);
            Vector3 d = c - p;
            float dist = d.magnitude;
            Vector3 normal;
            float push;
            if (inside)
            {
                normal = dist < 1e-6f ? Vector3.up : -d / dist;
                push = r + dist;
            }
            else
            {
                if (dist >= r + Skin || dist < 1e-6f)
                {
                    return;
                }
                normal = d / dist;
                push = r - dist;
            }
            if (push > 0)
            {
                body.transform.position += normal * push;
            }
            // Only the velocity into the box is removed, so there is no bounce and no friction.
            // Unity applies the collider's physic material, and its default material has friction.
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0)
            {
                body.velocity -= normal * into;
            }
            contacts[(sphere, box)] = new ContactPoint { point = sphere.worldCenter - normal * r, normal = normal };
        }

        static void SendCollision(string message, Collider sphere, Collider box, ContactPoint contact)
        {
            ContactPoint flipped = new ContactPoint { point = contact.point, normal = -contact.normal };
            PlayerLoop.SendToObject(box.gameObject, message, new Collision { collider = sphere, contacts = new[] { flipped } });
            PlayerLoop.SendToObject(sphere.gameObject, message, new Collision { collider = box, contacts = new[] { contact } });
        }

        // Body spheres (kinematic or sleeping too) against trigger colliders.
        static void Triggers(List<Collider> all, List<Rigidbody> bodies)
        {
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            foreach (Rigidbody body in bodies)
            {
                if (body.m_Destroyed || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                SphereCollider sphere = SphereOf(body);
                if (sphere == null)
                {
                    continue;
                }
                Vector3 c = sphere.worldCenter;
                float r = sphere.worldRadius;
                foreach (Collider trigger in all)
                {
                    if (!trigger.isTrigger || ReferenceEquals(trigger, sphere) || !trigger.Usable || Owns(body, trigger))
                    {
                        continue;
                    }
                    Vector3 p = trigger.Closest(c, out bool inside);
                    if (inside || (p - c).sqrMagnitude <= r * r)
                    {
                        now.Add((trigger, sphere));
                    }
                }
            }
            List<(Collider, Collider)> previous = s_overlaps;
            s_overlaps = now;
            foreach ((Collider trigger, Collider sphere) in now)
            {
                string message = previous.Contains((trigger, sphere)) ? "OnTriggerStay" : "OnTriggerEnter";
                SendTrigger(message, trigger, sphere);
            }
            foreach ((Collider trigger, Collider sphere) in previous)
            {
                if (!now.Contains((trigger, sphere)) && trigger.Usable && sphere.Usable)
                {
                    SendTrigger("OnTriggerExit", trigger, sphere);
                }
            }
        }

        static void SendTrigger(string message, Collider trigger, Collider sphere)
        {
            if (trigger.Usable && sphere.Usable)
            {
                PlayerLoop.SendToObject(trigger.gameObject, message, sphere);
                PlayerLoop.SendToObject(sphere.gameObject, message, trigger);
            }
        }
    }
}
