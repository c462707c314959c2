/*
 * Turns a 2D outline into a closed prism mesh. The outline's x and y become mesh x and z, the
 * floor sits at height 0 and the roof sits at mShapeSize.y. triangulate stores the outline in the
 * shared fields and builds four copies of every point. It then calls getTrianglesIndexes, which
 * ear-clips the outline: areaValid picks a winding, and snip with insideTriangle accepts each ear.
 * The ear triangles become the floor and roof caps, and consecutive outline points are joined into
 * wall quads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Quarevo.Logger;

namespace Quarevo.Rendering
{
	public class MbClassicTriangulator : MbITriangulator
	{
		/// <summary>
		/// Per-call state: triangulate sets these fields before getTrianglesIndexes, areaValid and
		/// snip read them, so each triangulate call overwrites the previous call's values.
		/// </summary>
		private List<Vector2> mPoints;
		/// <summary>
		/// triangulate sizes this to three slots per point, ear clipping fills it, and it is then
		/// trimmed to the indices actually written and returned.
		/// </summary>
		private int[] mIndices;
		private int mPointsSize;
		private Vector3 mShapeSize;

		public Mesh triangulate(List<Vector2> pPoints, Vector3 pShapeSize)
		{
			mPoints     = pPoints;
			mPointsSize = mPoints.Count;
			mIndices    = new int[mPointsSize * 3];
			mShapeSize  = pShapeSize;

			// Four copies per point: 0..n-1 are the floor cap, n..2n-1 the floor for walls,
			// 2n..3n-1 the roof for walls, 3n..4n-1 the roof cap. Cap vertices are kept apart from
			// wall vertices so RecalculateNormals doesn't average cap normals with wall normals.
			var lMeshVerticesCount = mPointsSize * 4;

			var lMeshVertices = new Vector3[lMeshVerticesCount];
			var lMeshUVs      = new Vector2[lMeshVerticesCount];

			var lMidIndex    = mPointsSize;
			var lDownPointer = mPointsSize * 2;
			var lRoofPointer = mPointsSize * 3;

			int[]   lTriangles;
			int     lTriIndex;
			int[]   lMeshTriangles;
			int     lA, lB, lC, lD;
			Vector3 lOriginalVect;
			Vector2 lUV;
			Vector3 lDownPoint;
			Vector3 lRoofPoint;

			// Ground and roof
			for (var lPointIndex = 0; lPointIndex < mPointsSize; lPointIndex++)
			{
				lOriginalVect = mPoints[lPointIndex];

				// The UV places the outline in 0..1 across the shape's footprint. With
				// mShapeSize.x = 4, a point at x = 2 gets u = 2/4 + 0.5 = 1 and x = -2 gets u = 0.
				// All four copies of a point share this UV.
				lUV = new Vector2(lOriginalVect.x / mShapeSize.x + 0.5f, lOriginalVect.y / mShapeSize.z + 0.5f);

				lDownPoint = new Vector3(lOriginalVect.x, 0.0f, lOriginalVect.y);
				lRoofPoint = new Vector3(lOriginalVect.x, mShapeSize.y, lOriginalVect.y);

				lMeshVertices[lPointIndex]               = lDownPoint;
				lMeshUVs[lPointIndex]                    = lUV;
				lMeshVertices[lPointIndex + lMidIndex]   = lDownPoint;
				lMeshUVs[lPointIndex + lMidIndex]        = lUV;
				lMeshVertices[lPointIndex + lDownPointer] = lRoofPoint;
				lMeshUVs[lPointIndex + lDownPointer]     = lUV;
				lMeshVertices[lPointIndex + lRoofPointer] = lRoofPoint;
				lMeshUVs[lPointIndex + lRoofPointer]     = lUV;
			}

			lTriangles = getTrianglesIndexes();

			// getTrianglesIndexes returns an empty array when ear clipping gives up, and that case
			// ends here with an empty mesh.
			if (lTriangles.Length < 3)
			{
				MbLogger.LogError("Triangulator returned less than 3 vertices");

				return new Mesh();
			}

			// The floor and the roof each take every ear triangle, and each of the n wall quads
			// takes 6 indices. A square with two ears needs 6 + 24 + 6 = 36.
			var lTrianglesCount = lTriangles.Length + 6 * mPointsSize + lTriangles.Length;
			lTriIndex        = 0;
			lMeshTriangles   = new int[lTrianglesCount];

			for (var lIndex = 0; lIndex < lTriangles.Length; lIndex += 3)
			{
				// The floor takes each ear with its order reversed, so it faces away from the
				// roof. The roof keeps the ear order and is offset into the 3n..4n-1 copies.
				lMeshTriangles[lTriIndex]     = lTriangles[lIndex + 2];
				lMeshTriangles[lTriIndex + 1] = lTriangles[lIndex + 1];
				lMeshTriangles[lTriIndex + 2] = lTriangles[lIndex];

				lMeshTriangles[lTriIndex + 3] = lRoofPointer + lTriangles[lIndex];
				lMeshTriangles[lTriIndex + 4] = lRoofPointer + lTriangles[lIndex + 1];
				lMeshTriangles[lTriIndex + 5] = lRoofPointer + lTriangles[lIndex + 2];

				lTriIndex += 6;
			}

			// Each wall quad joins point i to point i+1 with two triangles between the floor copy
			// (n+i) and the roof copy (2n+i). The edge from the last point back to point 0 is
			// added after the loop.
			for (var lIndex = 0; lIndex < mPointsSize - 1; lIndex++)
			{
				lA = lMidIndex + lIndex;
				lB = lMidIndex + lIndex + 1;
				lC = lDownPointer + lIndex;
				lD = lDownPointer + lIndex + 1;

				lMeshTriangles[lTriIndex]     = lA;
				lMeshTriangles[lTriIndex + 1] = lC;
				lMeshTriangles[lTriIndex + 2] = lD;
				lMeshTriangles[lTriIndex + 3] = lA;
				lMeshTriangles[lTriIndex + 4] = lD;
				lMeshTriangles[lTriIndex + 5] = lB;

				lTriIndex += 6;
			}

			// The closing quad joins the floor and roof copies of the last point (2n-1, 3n-1) to
			// those of point 0 (n, 2n), in the same triangle pattern as the loop.
			lA = lDownPointer - 1;
			lB = lMidIndex;
			lC = lRoofPointer - 1;
			lD = lDownPointer;

			lMeshTriangles[lTriIndex]     = lA;
			lMeshTriangles[lTriIndex + 1] = lC;
			lMeshTriangles[lTriIndex + 2] = lD;
			lMeshTriangles[lTriIndex + 3] = lA;
			lMeshTriangles[lTriIndex + 4] = lD;
			lMeshTriangles[lTriIndex + 5] = lB;

			var lMesh = new Mesh
						{
								vertices  = lMeshVertices,
								uv        = lMeshUVs,
								triangles = lMeshTriangles
						};

			lMesh.RecalculateNormals();

			return lMesh;
		}

		private int[] getTrianglesIndexes()
		{
			var lNumPoints = mPointsSize;
			if (lNumPoints < 3)
				return mIndices;

			var lVertices = new int[lNumPoints];

			// Search budget: if two full passes over the remaining points find no ear, the
			// triangulation is abandoned.
			var lErrorGuard = 2 * lNumPoints;

			// The order is reversed when areaValid finds a clockwise outline, so snip's
			// convexity test sees one consistent winding.
			if (areaValid())
			{
				for (var lVertexIndex = 0; lVertexIndex < lNumPoints; lVertexIndex++)
					lVertices[lVertexIndex] = lVertexIndex;
			}
			else
			{
				for (var lVertexIndex = 0; lVertexIndex < lNumPoints; lVertexIndex++)
					lVertices[lVertexIndex] = (lNumPoints - 1) - lVertexIndex;
			}

			var lTempIndex = 0;

			var lI = 0;
			var lV = lNumPoints - 1;

			var lNOpposite     = lNumPoints;

			// Each round takes three consecutive remaining points u, v, w, wrapping at the end.
			// When v is an ear, the triangle is stored by original point index and v is removed by
			// shifting the tail down. Otherwise the next round starts at the current v, so the
			// window moves one step.
			while (lNOpposite > 2)
			{
				// If we loop, it is probably a non-simple polygon
				if (lErrorGuard-- <= 0)
					return new int[0];

				var lU = lV;

				if (lNOpposite <= lU) lU = 0;

				lV = lU + 1;

				if (lNOpposite <= lV) lV = 0;

				var lW = lV + 1;

				if (lNOpposite <= lW) lW = 0;

				if (snip(lU, lV, lW, lNOpposite, lVertices))
				{
					mIndices[lTempIndex]     = lVertices[lU];
					mIndices[lTempIndex + 1] = lVertices[lV];
					mIndices[lTempIndex + 2] = lVertices[lW];

					lTempIndex += 3;
					lI++;

					var lT = lV;

					for (var i = lV + 1; i < lNOpposite; i++)
					{
						lVertices[lT] = lVertices[i];

						lT++;
					}

					lNOpposite--;

					// Reset the safeguard
					lErrorGuard = 2 * lNOpposite;
				}
			}

			// An outline of n points yields n - 2 triangles, so the 3n buffer is cut to 3(n - 2)
			// here.
			Array.Resize(ref mIndices, lTempIndex);

			// Speedy check to see if the triangles are on the good side
			var lFirstPoint    = (Vector2) mPoints[mIndices[0]];
			var lSecondPoint   = (Vector2) mPoints[mIndices[1]];
			var lThird         = (Vector2) mPoints[mIndices[2]];

			var lFirstSegment  = (lSecondPoint - lFirstPoint).normalized;
			var lSecondSegment = (lSecondPoint - lThird).normalized;

			// The y of this cross product is f.y*s.x - f.x*s.y, and its sign gives the first
			// triangle's turn in the XZ plane. For (0,0),(1,0),(0,1): f = (1,0), s ≈ (0.71,-0.71),
			// y ≈ 0.71 > 0, so the array is reversed.
			var lProduct = Vector3.Cross(new Vector3(lFirstSegment.x,
													 0,
													 lFirstSegment.y),
										 new Vector3(lSecondSegment.x,
													 0,
													 lSecondSegment.y));

			// Reversing the flat array also reverses each triple: (a,b,c)(d,e,f) becomes
			// (f,e,d)(c,b,a), so every triangle's winding flips.
			if (lProduct.y > 0)
				Array.Reverse(mIndices);

			return mIndices;
		}

		/// <summary>
		/// True when the sum of the edges' z cross products, with the origin as reference, is
		/// positive. This is the sign of the total area.
		/// </summary>
		private bool areaValid()
		{
			// For the square (0,0),(1,0),(1,1),(0,1) the terms are 0, 0, 1 and 1, summing to 2, so
			// the result is true.
			var lArea = 0.0f;
			var lPreviousPoint = mPointsSize - 1;
			for (var lPointIndex = 0; lPointIndex < mPointsSize; lPointIndex++)
			{
				var lA = mPoints[lPreviousPoint];
				var lB = mPoints[lPointIndex];

				var lProduct = (lA.x * lB.y) - (lB.x * lA.y);

				lArea += lProduct;

				lPreviousPoint = lPointIndex;
			}

			return lArea > 0;
		}

		/// <summary>
		/// u, v, w form an ear when the corner at v turns counterclockwise and no other remaining
		/// point lies inside their triangle. The cross value must reach Mathf.Epsilon, so collinear
		/// and reflex corners fail.
		/// </summary>
		private bool snip(int u, int v, int w, int n, int[] V)
		{
			var lA  = mPoints[V[u]];
			var lB  = mPoints[V[v]];
			var lC = mPoints[V[w]];

			if (Mathf.Epsilon > (((lB.x - lA.x) * (lC.y - lA.y)) -
								 ((lB.y - lA.y) * (lC.x - lA.x))))
			{
				return false;
			}

			for (var p = 0; p < n; p++)
			{
				if ((p == u) || (p == v) || (p == w))
					continue;

				if (insideTriangle(lA, lB, lC, mPoints[V[p]]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Checks that P lies left of or on each edge B→C, C→A and A→B, which fits a
		/// counterclockwise triangle. The &gt;= counts points on an edge as inside, so such points
		/// also block the ear.
		/// </summary>
		private bool insideTriangle(Vector2 pA,
									Vector2 pB,
									Vector2 pC,
									Vector2 pP)
		{
			var lABpBP = (pC.x - pB.x) * (pP.y - pB.y);
			var lBCpBP = (pC.y - pB.y) * (pP.x - pB.x);
			var lCApCP = (pA.x - pC.x) * (pP.y - pC.y);
			var lACpCP = (pA.y - pC.y) * (pP.x - pC.x);
			var lBApAP = (pB.x - pA.x) * (pP.y - pA.y);
			var lABpAP = (pB.y - pA.y) * (pP.x - pA.x);

			return ((lABpBP >= lBCpBP) &&
					(lCApCP >= lACpCP) &&
					(lBApAP >= lABpAP));
		}

	}
}
