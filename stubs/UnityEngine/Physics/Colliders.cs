// Stand-in for Unity's colliders (Collider, BoxCollider, SphereCollider, MeshCollider, WheelCollider) and
// PhysicMaterial. No physics solver: a collider keeps its state and describes its world-space shape, which
// the physics queries (Physics.cs) and the bounds answer from.
using System;

namespace UnityEngine
{
    /// <summary>A collider's world-space shape: a sphere, or an oriented box (center, rotation, half extents).</summary>
    internal struct Shape
    {
        public bool sphere;
        public Vector3 center;
        public Quaternion rotation;
        public Vector3 half;
        public float radius;

        public static Shape Sphere(Vector3 center, float radius)
        {
            return new Shape { sphere = true, center = center, rotation = Quaternion.identity, radius = radius };
        }

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape { center = center, rotation = rotation, half = half };
        }

        /// <summary>Box of a local-space box (center, size) under the transform's position, rotation and lossyScale.</summary>
        public static Shape Box(Transform t, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 s = t.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(localSize.x * s.x), Mathf.Abs(localSize.y * s.y), Mathf.Abs(localSize.z * s.z)) * 0.5f;
            return Box(t.TransformPoint(localCenter), t.rotation, half);
        }

        public static float MaxScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        /// <summary>World axis-aligned bounds.</summary>
        public Bounds Bounds()
        {
            if (sphere)
            {
                return new Bounds(center, Vector3.one * (2f * radius));
            }
            Vector3 ax = rotation * Vector3.right, ay = rotation * Vector3.up, az = rotation * Vector3.forward;
            Vector3 e = new Vector3(
                Mathf.Abs(ax.x) * half.x + Mathf.Abs(ay.x) * half.y + Mathf.Abs(az.x) * half.z,
                Mathf.Abs(ax.y) * half.x + Mathf.Abs(ay.y) * half.y + Mathf.Abs(az.y) * half.z,
                Mathf.Abs(ax.z) * half.x + Mathf.Abs(ay.z) * half.y + Mathf.Abs(az.z) * half.z);
            return new Bounds(center, e * 2f);
        }

        /// <summary>The point of the shape closest to p (p itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (sphere)
            {
                Vector3 d = p - center;
                return d.sqrMagnitude <= radius * radius ? p : center + d.normalized * radius;
            }
            Vector3 l = Quaternion.Inverse(rotation) * (p - center);
            l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
            return center + rotation * l;
        }

        public bool Overlaps(Vector3 c, float r)
        {
            return (ClosestPoint(c) - c).sqrMagnitude <= r * r;
        }

        /// <summary>
        /// Sweeps a sphere of radius r (0: a ray) from o along the unit direction d, as Unity does: a shape that
        /// the cast starts in (or overlapping) is not hit. Boxes are swept against the box grown by r on each side.
        /// </summary>
        public bool Cast(Vector3 o, Vector3 d, float r, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (Overlaps(o, r))
            {
                return false;
            }
            float t;
            Vector3 faceNormal;
            if (sphere)
            {
                float rr = radius + r;
                Vector3 m = o - center;
                float b = Vector3.Dot(m, d), disc = b * b - (Vector3.Dot(m, m) - rr * rr);
                if (b > 0f || disc < 0f)
                {
                    return false;
                }
                t = -b - Mathf.Sqrt(disc);
                faceNormal = (o + d * t - center).normalized;
            }
            else
            {
                Quaternion inv = Quaternion.Inverse(rotation);
                Vector3 lo = inv * (o - center), ld = inv * d;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                Vector3 n = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    float h = half[i] + r;
                    if (Mathf.Abs(ld[i]) < 1e-9f)
                    {
                        if (Mathf.Abs(lo[i]) > h)
                        {
                            return false;
                        }
                        continue;
                    }
                    float side = ld[i] > 0f ? -1f : 1f;
                    float t1 = (side * h - lo[i]) / ld[i], t2 = (-side * h - lo[i]) / ld[i];
                    if (t1 > tmin)
                    {
                        tmin = t1;
                        n = Vector3.zero;
                        n[i] = side;
                    }
                    tmax = Mathf.Min(tmax, t2);
                }
                if (tmin > tmax || tmin < 0f)
                {
                    return false;
                }
                t = tmin;
                faceNormal = rotation * n;
            }
            if (t > maxDistance)
            {
                return false;
            }
            Vector3 at = o + d * t;
            Vector3 point = ClosestPoint(at), away = at - point;
            hit.point = point;
            hit.normal = r > 0f && away.sqrMagnitude > 1e-12f ? away.normalized : faceNormal;
            hit.distance = t;
            return true;
        }
    }

    public class Collider : Component
    {
        private PhysicMaterial _material;
        private bool _materialOwned;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or its nearest parent.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>As Unity: reading gives this collider's own instance (a copy of an assigned material, or a new default one).</summary>
        public PhysicMaterial material
        {
            get
            {
                if (!_materialOwned)
                {
                    _material = _material != null ? _material.Copy() : new PhysicMaterial("Default (Instance)");
                    _materialOwned = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                _materialOwned = false;
            }
        }

        public Bounds bounds { get { return GetShape().Bounds(); } }

        internal virtual Shape GetShape()
        {
            return Shape.Box(transform.position, transform.rotation, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape GetShape()
        {
            return Shape.Box(transform, center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override Shape GetShape()
        {
            return Shape.Sphere(transform.TransformPoint(center), radius * Shape.MaxScale(transform));
        }
    }

    /// <summary>Shaped as the oriented box of its mesh's bounds (no triangle tests).</summary>
    public class MeshCollider : Collider
    {
        private Mesh _mesh;
        private bool _meshSet;

        /// <summary>Unless assigned, the mesh of the MeshFilter beside it (Unity assigns that one when the collider is added).</summary>
        public Mesh sharedMesh
        {
            get
            {
                if (_meshSet)
                {
                    return _mesh;
                }
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : null;
            }
            set
            {
                _mesh = value;
                _meshSet = true;
            }
        }

        internal override Shape GetShape()
        {
            Mesh mesh = sharedMesh;
            if (mesh == null)
            {
                return base.GetShape();
            }
            Bounds b = mesh.bounds;
            return Shape.Box(transform, b.center, b.size);
        }
    }

    /// <summary>A wheel: a sphere of its radius; grounded when a collider lies below within radius + suspensionDistance.</summary>
    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float steerAngle { get; set; }

        public bool isGrounded
        {
            get
            {
                Rigidbody body = attachedRigidbody;
                float scale = Shape.MaxScale(transform);
                RaycastHit hit;
                return Physics.Cast(transform.position, -transform.up, 0f, (radius + suspensionDistance) * scale, out hit,
                    Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore,
                    c => c == this || (body != null && c.attachedRigidbody == body));
            }
        }

        /// <summary>Rolling speed: the body's velocity at the wheel along the wheel's forward, in turns per minute.</summary>
        public float rpm
        {
            get
            {
                Rigidbody body = attachedRigidbody;
                if (body == null)
                {
                    return 0f;
                }
                float circumference = 2f * Mathf.PI * radius * Shape.MaxScale(transform);
                return Vector3.Dot(body.GetPointVelocity(transform.position), transform.forward) / circumference * 60f;
            }
        }

        internal override Shape GetShape()
        {
            return Shape.Sphere(transform.position, radius * Shape.MaxScale(transform));
        }
    }

    public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }

        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }

        internal PhysicMaterial Copy()
        {
            return new PhysicMaterial(name + " (Instance)")
            {
                dynamicFriction = dynamicFriction, staticFriction = staticFriction, bounciness = bounciness,
                frictionCombine = frictionCombine, bounceCombine = bounceCombine
            };
        }
    }
}
