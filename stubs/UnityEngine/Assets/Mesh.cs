// Stand-in for the Unity engine: Mesh data (vertices, triangles, normals, uv, bounds) and the colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];
        private List<int[]> mSubMeshes = new List<int[]> { new int[0] };
        public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int vertexCount { get { return mVertices.Length; } }
        public int[] triangles { get { return mSubMeshes.SelectMany(t => t).ToArray(); } set { mSubMeshes = new List<int[]> { (int[])value.Clone() }; } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }

        public void Clear() { mVertices = new Vector3[0]; mSubMeshes = new List<int[]> { new int[0] }; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = default(Bounds); }
        public void RecalculateBounds()
        {
            if (mVertices.Length == 0) { bounds = default(Bounds); return; }
            var lBounds = new Bounds(mVertices[0], Vector3.zero);
            foreach (var v in mVertices) lBounds.Encapsulate(v);
            bounds = lBounds;
        }
        public void RecalculateNormals()
        {
            var lNormals = new Vector3[mVertices.Length];
            var t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                var n = Vector3.Cross(mVertices[t[i + 1]] - mVertices[t[i]], mVertices[t[i + 2]] - mVertices[t[i]]);
                lNormals[t[i]] += n; lNormals[t[i + 1]] += n; lNormals[t[i + 2]] += n;
            }
            normals = lNormals.Select(n => n.normalized).ToArray();
        }
        public void RecalculateTangents() { }
        public void Optimize() { }

        /// <summary>
        /// The unit shape that GameObject.CreatePrimitive gives its object (a box for the round ones): as Unity's cube,
        /// four vertices a face (24), each face with its own normal and UVs.
        /// </summary>
        internal static Mesh Primitive(PrimitiveType pType)
        {
            var lMesh = new Mesh { name = pType.ToString() };
            Vector3 lSize = pType == PrimitiveType.Plane ? new Vector3(10f, 0f, 10f) : pType == PrimitiveType.Quad ? new Vector3(1f, 1f, 0f) : pType == PrimitiveType.Capsule || pType == PrimitiveType.Cylinder ? new Vector3(1f, 2f, 1f) : Vector3.one;
            var lVertices = new List<Vector3>(); var lNormals = new List<Vector3>(); var lUVs = new List<Vector2>(); var lTriangles = new List<int>();
            foreach (var lNormal in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
            {
                Vector3 lU = lNormal.x != 0f ? Vector3.forward : Vector3.right, lV = Vector3.Cross(lNormal, lU);
                int lFirst = lVertices.Count;
                for (int i = 0; i < 4; i++)
                {
                    float a = (i & 1) == 0 ? -1f : 1f, b = (i & 2) == 0 ? -1f : 1f;
                    lVertices.Add(Vector3.Scale(lSize * 0.5f, lNormal + lU * a + lV * b)); lNormals.Add(lNormal); lUVs.Add(new Vector2((a + 1f) / 2f, (b + 1f) / 2f));
                }
                // Cross(v1 - v0, v2 - v0) points out of the box, as RecalculateNormals reads it.
                lTriangles.AddRange(new[] { lFirst, lFirst + 1, lFirst + 2, lFirst + 1, lFirst + 3, lFirst + 2 });
            }
            lMesh.vertices = lVertices.ToArray();
            lMesh.triangles = lTriangles.ToArray();
            lMesh.uv = lUVs.ToArray();
            lMesh.normals = lNormals.ToArray();
            return lMesh;
        }
    }

    public partial class MeshFilter
    {
        /// <summary>
        /// For prefab files ("fields": { "primitiveSize": [2, 0.3, 0.3] }): the primitive stretched to that size in its
        /// own vertices, so the object keeps scale 1 as modelled art does (a scaled object is cut and turned otherwise).
        /// </summary>
        public Vector3 primitiveSize { set { sharedMesh.vertices = sharedMesh.vertices.Select(v => Vector3.Scale(v, value)).ToArray(); } }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { var r = GetComponent<Renderer>(); return r != null ? r.bounds : new Bounds(transform.position, transform.lossyScale); } }
        /// <summary>A ray against the collider's bounds.</summary>
        public bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance)
        {
            pHit = default(RaycastHit);
            if (!bounds.IntersectRay(pRay, out float lDistance) || lDistance > pMaxDistance) return false;
            pHit = new RaycastHit { collider = this };
            return true;
        }
    }
    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return transform.TransformBounds(new Bounds(center, size)); } }
    }
    public partial class SphereCollider : Collider { public Vector3 center { get; set; } }
    public partial class CapsuleCollider : Collider { public Vector3 center { get; set; } public int direction { get; set; } = 1; }
    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        /// <summary>The bounds of its mesh when it has one, else those of the object's renderer.</summary>
        public override Bounds bounds { get { return sharedMesh == null ? base.bounds : transform.TransformBounds(sharedMesh.bounds); } }
    }
}
