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
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Bounds bounds { get; set; }
        public int subMeshCount { get { return mSubMeshes.Count; } set { while (mSubMeshes.Count < value) mSubMeshes.Add(new int[0]); if (mSubMeshes.Count > value) mSubMeshes.RemoveRange(value, mSubMeshes.Count - value); } }
        public Rendering.IndexFormat indexFormat { get; set; }
        public bool isReadable { get { return true; } }

        public void Clear() { mVertices = new Vector3[0]; mSubMeshes = new List<int[]> { new int[0] }; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = default(Bounds); }
        public void Clear(bool pKeepVertexLayout) { Clear(); }
        public void SetVertices(List<Vector3> pVertices) { vertices = pVertices.ToArray(); }
        public void SetNormals(List<Vector3> pNormals) { normals = pNormals.ToArray(); }
        public void SetUVs(int pChannel, List<Vector2> pUVs) { if (pChannel == 0) uv = pUVs.ToArray(); else uv2 = pUVs.ToArray(); }
        public void SetColors(List<Color> pColors) { colors = pColors.ToArray(); }
        public void SetTriangles(int[] pTriangles, int pSubMesh) { subMeshCount = Mathf.Max(subMeshCount, pSubMesh + 1); mSubMeshes[pSubMesh] = (int[])pTriangles.Clone(); }
        public void SetTriangles(List<int> pTriangles, int pSubMesh) { SetTriangles(pTriangles.ToArray(), pSubMesh); }
        public int[] GetTriangles(int pSubMesh) { return (int[])mSubMeshes[pSubMesh].Clone(); }
        public int[] GetIndices(int pSubMesh) { return GetTriangles(pSubMesh); }
        public void SetIndices(int[] pIndices, MeshTopology pTopology, int pSubMesh) { SetTriangles(pIndices, pSubMesh); }
        public void GetVertices(List<Vector3> pResult) { pResult.Clear(); pResult.AddRange(mVertices); }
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
        public void MarkDynamic() { }
        public void UploadMeshData(bool pMarkNoLongerReadable) { }

        /// <summary>The unit shape that GameObject.CreatePrimitive gives its object (a box for the round ones).</summary>
        internal static Mesh Primitive(PrimitiveType pType)
        {
            var lMesh = new Mesh { name = pType.ToString() };
            Vector3 lSize = pType == PrimitiveType.Plane ? new Vector3(10f, 0f, 10f) : pType == PrimitiveType.Quad ? new Vector3(1f, 1f, 0f) : pType == PrimitiveType.Capsule || pType == PrimitiveType.Cylinder ? new Vector3(1f, 2f, 1f) : Vector3.one;
            // Each face with four vertices of its own, as Unity's cube has 24 (flat normals, a UV square a face).
            var lVertices = new List<Vector3>();
            var lTriangles = new List<int>();
            var lUV = new List<Vector2>();
            for (int lAxis = 0; lAxis < 3; lAxis++)
                for (int lSign = -1; lSign <= 1; lSign += 2)
                {
                    Vector3 lNormal = Vector3.zero, lU = Vector3.zero, lV = Vector3.zero;
                    lNormal[lAxis] = lSign; lU[(lAxis + 1) % 3] = 1f; lV[(lAxis + 2) % 3] = 1f;
                    int b = lVertices.Count;
                    foreach (var c in new[] { new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(1f, 1f), new Vector2(-1f, 1f) })
                    {
                        lVertices.Add(Vector3.Scale(lSize * 0.5f, lNormal + lU * c.x + lV * c.y));
                        lUV.Add(new Vector2((c.x + 1f) / 2f, (c.y + 1f) / 2f));
                    }
                    lTriangles.AddRange(lSign < 0 ? new[] { b, b + 2, b + 1, b, b + 3, b + 2 } : new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
                }
            lMesh.vertices = lVertices.ToArray();
            lMesh.triangles = lTriangles.ToArray();
            lMesh.uv = lUV.ToArray();
            lMesh.RecalculateNormals();
            return lMesh;
        }
    }
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { var r = GetComponent<Renderer>(); return r != null ? r.bounds : new Bounds(transform.position, transform.lossyScale); } }
        public Vector3 ClosestPoint(Vector3 pPoint) { return bounds.ClosestPoint(pPoint); }
        /// <summary>A ray against the collider's bounds.</summary>
        public bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance)
        {
            pHit = default(RaycastHit);
            if (!bounds.IntersectRay(pRay, out float lDistance) || lDistance > pMaxDistance) return false;
            pHit = new RaycastHit { collider = this, distance = lDistance, point = pRay.GetPoint(lDistance), normal = -pRay.direction };
            return true;
        }
    }
    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var lResult = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++) lResult.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return lResult;
            }
        }
    }
    public partial class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
    public partial class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; public int direction { get; set; } = 1; }
    public partial class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
    public partial class PhysicMaterial : Object { public float dynamicFriction { get; set; } public float staticFriction { get; set; } public float bounciness { get; set; } }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16, UInt32 }
}
