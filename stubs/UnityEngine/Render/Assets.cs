// Stand-in for UnityEngine's render assets: Mesh, Texture, Texture2D, RenderTexture, Sprite, Font and their enums
// (not Unity's code). They hold their data and settings; no GPU resource is made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Render assets that only hold their data and settings: a Mesh copies vertex and triangle
    /// arrays in and out and keeps triangles per sub-mesh, while the textures carry a size and
    /// options but no pixel data.
    /// </summary>
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2, Default = 7 }

    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private List<int[]> _subMeshes = new List<int[]> { new int[0] };
        /// <summary>Instance id of the MeshFilter that made this mesh as its own copy (MeshFilter.mesh); 0 otherwise.</summary>
        internal int ownerFilter;

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            name = source.name;
            _vertices = (Vector3[])source._vertices.Clone();
            _subMeshes = new List<int[]>(source._subMeshes);
            bounds = source.bounds;
        }

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        /// <summary>All sub-meshes' triangles, one after another; setting makes one sub-mesh and recomputes the bounds.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] t in _subMeshes)
                {
                    all.AddRange(t);
                }
                return all.ToArray();
            }
            set
            {
                _subMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return _subMeshes.Count; }
            set
            {
                while (_subMeshes.Count < value)
                {
                    _subMeshes.Add(new int[0]);
                }
                if (value >= 0 && value < _subMeshes.Count)
                {
                    _subMeshes.RemoveRange(value, _subMeshes.Count - value);
                }
            }
        }

        public int[] GetTriangles(int submesh) { return (int[])_subMeshes[submesh].Clone(); }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _subMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
    }

    /// <summary>
    /// Sprite is empty here, unlike Unity's Sprite, which has a texture, a rect and a pivot.
    /// </summary>
    public sealed class Sprite : Object
    {
    }

    public sealed class Font : Object
    {
        /// <summary>The material that draws the font's glyphs.</summary>
        public Material material { get; set; }
    }
}
