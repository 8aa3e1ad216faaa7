// Stand-in for UnityEngine's renderers and MeshFilter (not Unity's code). Nothing is drawn: a renderer keeps its
// enabled flag, materials, property block and sorting; bounds and isVisible are computed from the transform and cameras.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Renderer keeps its materials in one array. On first read, material and materials replace a
    /// shared entry with a copy tagged with this renderer's instance id, so later reads return that
    /// same copy. Bounds and isVisible are worked out on every read from the MeshFilter, the
    /// transform and the cameras.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        private readonly MaterialPropertyBlock _block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { SetSlot(0, value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The first material as this renderer's own copy: made from sharedMaterial on first access, as Unity does.</summary>
        public Material material
        {
            get { return _materials.Length > 0 ? Own(0) : null; }
            set { SetSlot(0, value); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++)
                {
                    Own(i);
                }
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        /// <summary>World-space box: the MeshFilter's mesh bounds (or a unit box) under the transform.</summary>
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return ToWorld(transform.localToWorldMatrix, local);
            }
        }

        /// <summary>True while the renderer is on and inside the frustum of an enabled camera.</summary>
        public bool isVisible
        {
            // Tests the bounds against each camera's frustum on every read, with no occlusion.
            // Unity instead reports whether the renderer was drawn in the last frame by any
            // camera, the Scene view included.
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Bounds b = bounds;
                foreach (Camera cam in Camera.allCameras)
                {
                    if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), b))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block.Clear();
            if (properties != null)
            {
                _block.props.CopyFrom(properties.props);
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            dest.props.CopyFrom(_block.props);
        }

        internal static Bounds ToWorld(Matrix4x4 m, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            Bounds world = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                world.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return world;
        }

        private Material Own(int i)
        {
            Material m = _materials[i];
            if (m != null && m.ownerRenderer != GetInstanceID())
            {
                m = new Material(m);
                m.name = _materials[i].name + " (Instance)";
                m.ownerRenderer = GetInstanceID();
                _materials[i] = m;
            }
            return m;
        }

        private void SetSlot(int i, Material m)
        {
            Material[] next = new Material[Math.Max(_materials.Length, i + 1)];
            Array.Copy(_materials, next, _materials.Length);
            next[i] = m;
            _materials = next;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Inherits bounds, which here read the MeshFilter. Unity's SkinnedMeshRenderer takes its mesh
    /// from its own sharedMesh and its box from its own localBounds.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCornerVertices { get; set; }

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return _positions[index]; }

        /// <summary>The box around the line's points (in world space, or under the transform), grown by the wider end.</summary>
        public override Bounds bounds
        {
            get
            {
                if (_positions.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Matrix4x4 m = useWorldSpace ? Matrix4x4.identity : transform.localToWorldMatrix;
                Bounds b = new Bounds(m.MultiplyPoint3x4(_positions[0]), Vector3.zero);
                foreach (Vector3 p in _positions)
                {
                    b.Encapsulate(m.MultiplyPoint3x4(p));
                }
                b.Expand(Math.Max(startWidth, endWidth));
                return b;
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>How long a trail point lives, in seconds.</summary>
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set { _mesh = value; }
        }

        /// <summary>This filter's own copy of the shared mesh, made on first access, as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh != null && _mesh.ownerFilter != GetInstanceID())
                {
                    Mesh copy = new Mesh(_mesh);
                    copy.name = _mesh.name + " Instance";
                    copy.ownerFilter = GetInstanceID();
                    _mesh = copy;
                }
                return _mesh;
            }
            set { _mesh = value; }
        }
    }
}
