// Stand-in for UnityEngine's Mesh and MeshFilter (plain: a mesh keeps its arrays and really
// recalculates normals; nothing is drawn).
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];
        private Vector3[] normalArray = new Vector3[0];
        private Vector2[] uvArray = new Vector2[0];
        private int[] triangleArray = new int[0];

        /// <summary>The filter that made this mesh as its own instance (see MeshFilter.mesh).</summary>
        internal MeshFilter instanceOwner;

        public Mesh()
        {
        }

        private Mesh(Mesh source)
        {
            name = source.name + " Instance";
            vertexArray = source.vertexArray;
            normalArray = source.normalArray;
            uvArray = source.uvArray;
            triangleArray = source.triangleArray;
            subMeshCount = source.subMeshCount;
        }

        internal Mesh Copy()
        {
            return new Mesh(this);
        }

        /// <summary>Arrays are copied in and out, as in Unity.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvArray.Clone(); }
            set { uvArray = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        /// <summary>Setting the triangles makes one submesh, as in Unity.</summary>
        public int[] triangles
        {
            get { return (int[])triangleArray.Clone(); }
            set
            {
                triangleArray = value == null ? new int[0] : (int[])value.Clone();
                subMeshCount = 1;
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalArray.Clone(); }
        }

        public int vertexCount
        {
            get { return vertexArray.Length; }
        }

        public int subMeshCount { get; set; } = 1;

        /// <summary>Kept only; the arrays here have no 16-bit limit.</summary>
        public Rendering.IndexFormat indexFormat { get; set; }

        /// <summary>Each vertex normal is the normalized sum of its triangles' (area-weighted) normals.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[vertexArray.Length];
            for (int i = 0; i + 2 < triangleArray.Length; i += 3)
            {
                int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
                Vector3 face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
            normalArray = sums;
        }

        /// <summary>Nothing reads a mesh's bounds here (no culling, no Bounds in src), so none are kept.</summary>
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh shared;

        public Mesh sharedMesh
        {
            get { return shared; }
            set { shared = value; }
        }

        /// <summary>This filter's own mesh: the shared one is copied on first read; a mesh set here is its own.</summary>
        public Mesh mesh
        {
            get
            {
                if (!ReferenceEquals(shared, null) && !ReferenceEquals(shared.instanceOwner, this))
                {
                    shared = shared.Copy();
                    shared.instanceOwner = this;
                }
                return shared;
            }
            set
            {
                shared = value;
                if (!ReferenceEquals(value, null)) value.instanceOwner = this;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }
}
