// Engine stand-in (not Unity): plain physics. Box colliders come from position and scale (no
// rotation); bodies fall, stop on solid colliders, slide with friction and enter triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial
    {
        public float dynamicFriction = 0.6f;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material = new PhysicMaterial();
        internal override void Cloned() { material = new PhysicMaterial { dynamicFriction = material.dynamicFriction }; }
        internal Vector3 min { get { return transform.position - Half; } }
        internal Vector3 max { get { return transform.position + Half; } }
        Vector3 Half { get { var s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f; } }
        internal bool Overlaps(Collider o)
        {
            const float e = 1e-4f;
            Vector3 a0 = min, a1 = max, b0 = o.min, b1 = o.max;
            return a0.x < b1.x - e && a1.x > b0.x + e && a0.y < b1.y - e && a1.y > b0.y + e && a0.z < b1.z - e && a1.z > b0.z + e;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public void AddForce(Vector3 force) { velocity = velocity + force * (Time.deltaTime / mass); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float falloff = Mathf.Clamp01(1 - d.magnitude / explosionRadius);
            Vector3 dir = d.magnitude > 1e-5f ? d.normalized : Vector3.up;
            velocity = velocity + dir * (explosionForce * falloff / mass);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Unity keeps gravity in the settable vector Physics.gravity. Here it is a fixed constant
        /// on y, so scripts cannot change it.
        /// </summary>
        public const float Gravity = -9.81f;
        static readonly HashSet<KeyValuePair<Collider, Collider>> inside = new HashSet<KeyValuePair<Collider, Collider>>();

        static Collider[] All()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToArray();
        }

        internal static void Step(float dt)
        {
            var all = All();
            foreach (var rb in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(r => r && !r.isKinematic).ToArray())
            {
                if (rb.useGravity) rb.velocity.y += Gravity * dt;
                var col = rb.GetComponent<Collider>();
                var solids = all.Where(c => c != col && !c.isTrigger).ToArray();
                for (int axis = 0; axis < 3; axis++)
                {
                    float v = axis == 0 ? rb.velocity.x : axis == 1 ? rb.velocity.y : rb.velocity.z;
                    if (v == 0) continue;
                    Vector3 p = rb.transform.position;
                    Set(ref p, axis, Get(p, axis) + v * dt);
                    rb.transform.position = p;
                    if (!col || col.isTrigger) continue;
                    var hits = solids.Where(c => c.Overlaps(col)).ToArray();
                    if (hits.Length == 0) continue;
                    float half = (Get(col.max, axis) - Get(col.min, axis)) * 0.5f;
                    Set(ref p, axis, v > 0 ? hits.Min(h => Get(h.min, axis)) - half : hits.Max(h => Get(h.max, axis)) + half);
                    rb.transform.position = p;
                    Set(ref rb.velocity, axis, 0);
                    if (axis == 1 && v < 0)
                    {
                        // Friction here uses only the moving body's own material. Unity combines
                        // the materials of both colliders in contact.
                        float slow = col.material.dynamicFriction * -Gravity * dt;
                        rb.velocity.x = Math.Sign(rb.velocity.x) * Math.Max(0, Math.Abs(rb.velocity.x) - slow);
                    }
                }
            }
            var triggers = all.Where(c => c.isTrigger).ToArray();
            // Only a non-trigger collider whose object has a Rigidbody is tested against triggers.
            // Unity also fires the event when the trigger's own object carries the Rigidbody.
            foreach (var col in all.Where(c => !c.isTrigger && c.GetComponent<Rigidbody>()))
                foreach (var t in triggers)
                {
                    var pair = new KeyValuePair<Collider, Collider>(col, t);
                    // Leaving a trigger only forgets the pair, with no message. Unity sends
                    // OnTriggerExit there, and OnTriggerStay while the colliders overlap.
                    if (!t.Overlaps(col)) { inside.Remove(pair); continue; }
                    if (!inside.Add(pair)) continue;
                    Engine.Send(t.gameObject, "OnTriggerEnter", col, true, false);
                    Engine.Send(col.gameObject, "OnTriggerEnter", t, true, false);
                }
        }
        static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
        static void Set(ref Vector3 v, int axis, float f) { if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f; }

        /// <summary>Distance along the ray to the box grown by radius; a box around the origin is not hit.</summary>
        static bool Cast(Vector3 o, Vector3 d, float radius, float maxDistance, Collider c, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 lo = c.min - Vector3.one * radius, hi = c.max + Vector3.one * radius;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                float oa = Get(o, a), da = Get(d, a), l = Get(lo, a), h = Get(hi, a);
                if (Math.Abs(da) < 1e-8f) { if (oa < l || oa > h) return false; continue; }
                float t1 = (l - oa) / da, t2 = (h - oa) / da;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmin < 0 || tmin > tmax || tmin > maxDistance) return false;
            Vector3 p = o + d * tmin, bmin = c.min, bmax = c.max;
            hit.point = new Vector3(Mathf.Clamp(p.x, bmin.x, bmax.x), Mathf.Clamp(p.y, bmin.y, bmax.y), Mathf.Clamp(p.z, bmin.z, bmax.z));
            hit.distance = tmin;
            hit.collider = c;
            return true;
        }

        static RaycastHit[] CastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in All())
            {
                RaycastHit h;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Cast(origin, direction.normalized, radius, maxDistance, c, out h)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = CastAll(ray.origin, 0, ray.direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return CastAll(origin, 0, direction, maxDistance, ~(1 << 2)).Length > 0;
        }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            return CastAll(origin, radius, direction, maxDistance, layerMask);
        }
    }
}
