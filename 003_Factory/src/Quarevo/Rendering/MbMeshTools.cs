using UnityEngine;

namespace Quarevo.Rendering
{
	/// <summary>
	/// Meshes built in code.
	/// </summary>
	public static class MbMeshTools
	{
		/// <summary>
		/// A box of size pSize centred on the origin, 24 vertices (each face its own normals), its
		/// texture repeated pUVScale times per unit.
		/// </summary>
		public static Mesh BuildCube(Vector3 pSize, float pUVScale)
		{
			Vector3 lHalf = pSize * 0.5f;
			Vector3[] lVertices = new Vector3[24];
			Vector2[] lUVs = new Vector2[24];
			int[] lTriangles = new int[36];
			Vector3[] lNormals = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };

			for (int lFace = 0; lFace < 6; lFace++)
			{
				Vector3 lNormal = lNormals[lFace];
				Vector3 lU = lFace < 2 ? Vector3.forward : Vector3.right;
				Vector3 lV = Vector3.Cross(lNormal, lU);
				for (int lCorner = 0; lCorner < 4; lCorner++)
				{
					float lSu = (lCorner & 1) == 0 ? -1.0f : 1.0f;
					float lSv = (lCorner & 2) == 0 ? -1.0f : 1.0f;
					Vector3 lPoint = Vector3.Scale(lNormal + lU * lSu + lV * lSv, lHalf);
					lVertices[lFace * 4 + lCorner] = lPoint;
					lUVs[lFace * 4 + lCorner] = new Vector2(Vector3.Dot(lPoint, lU), Vector3.Dot(lPoint, lV)) * pUVScale;
				}
				int[] lQuad = { 0, 2, 1, 1, 2, 3 };
				for (int i = 0; i < 6; i++)
				{
					lTriangles[lFace * 6 + i] = lFace * 4 + lQuad[i];
				}
			}

			Mesh lMesh = new Mesh();
			lMesh.name = "cube";
			lMesh.vertices = lVertices;
			lMesh.uv = lUVs;
			lMesh.triangles = lTriangles;
			lMesh.RecalculateNormals();
			lMesh.RecalculateBounds();
			return lMesh;
		}
	}
}
