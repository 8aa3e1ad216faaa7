// Stand-in for Unity's Physics queries, RaycastHit, LayerMask and QueryTriggerInteraction. No physics solver:
// the queries answer each call from the enabled colliders of active objects in the loaded scenes (spheres
// exactly, boxes as oriented boxes, mesh colliders as the oriented box of their mesh bounds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        private Collider _collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return _collider; } internal set { _collider = value; } }

        /// <summary>-1: the queries do not test mesh triangles (Unity's value for a hit that is not on a mesh triangle).</summary>
        public int triangleIndex { get { return -1; } }
    }

    public class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);
        private const int AllLayers = ~0;
        private static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();

        public static Vector3 gravity { get; set; }

        static Physics()
        {
            ResetState();
            EngineHost.Resetting += ResetState;
        }

        private static void ResetState()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            ignoredPairs.Clear();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Cast(origin, direction, 0f, maxDistance, out hit, layerMask, queryTriggerInteraction, null);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, maxDistance, out hitInfo, layerMask, queryTriggerInteraction, null);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, out hitInfo, layerMask, queryTriggerInteraction, null);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, radius, maxDistance, out hitInfo, layerMask, queryTriggerInteraction, null);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (c.GetShape().Overlaps(position, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>Kept as a table (no contacts are simulated); GetIgnoreCollision reads it.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredPairs.Add(Pair(collider1, collider2));
            }
            else
            {
                ignoredPairs.Remove(Pair(collider1, collider2));
            }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return ignoredPairs.Contains(Pair(collider1, collider2));
        }

        private static (int, int) Pair(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        /// <summary>The nearest hit of a ray (radius 0) or sphere sweep among the candidates that skip does not reject.</summary>
        internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hitInfo,
            int layerMask, QueryTriggerInteraction query, Func<Collider, bool> skip)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            if (direction.sqrMagnitude < 1e-12f)
            {
                return false;
            }
            Vector3 d = direction.normalized;
            foreach (Collider c in Candidates(layerMask, query))
            {
                RaycastHit hit;
                if ((skip == null || !skip(c)) && c.GetShape().Cast(origin, d, radius, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hit.collider = c;
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Enabled colliders of active objects in the loaded scenes whose layer is in the mask (triggers unless ignored).</summary>
        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore))
                {
                    yield return c;
                }
            }
        }
    }

    public struct LayerMask
    {
        /// <summary>Unity's built-in layers. The project's own layer names are project settings missing from the repo:
        /// "Ground" is 8 and "Fall" is 10 as the code shows (ground raycasts use 1 << 8; FallState puts falling props on 10
        /// and others test 10); any other unknown name gets, on first use, the next free user layer (8..31) that the code
        /// does not use by number, so NameToLayer stays consistent within a run.</summary>
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Ground", 8 }, { "Fall", 10 }
        };
        private static readonly int[] numberedInCode = { 9, 11, 12, 14, 15, 16, 17, 22, 24, 26, 27 };

        private int _mask;

        public int value { get { return _mask; } set { _mask = value; } }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { _mask = intVal };
        }

        public static int NameToLayer(string layerName)
        {
            lock (layers)
            {
                int layer;
                if (string.IsNullOrEmpty(layerName))
                {
                    return -1;
                }
                if (layers.TryGetValue(layerName, out layer))
                {
                    return layer;
                }
                for (layer = 8; layer < 32; layer++)
                {
                    if (!layers.ContainsValue(layer) && Array.IndexOf(numberedInCode, layer) < 0)
                    {
                        layers[layerName] = layer;
                        return layer;
                    }
                }
                return -1;
            }
        }
    }
}
