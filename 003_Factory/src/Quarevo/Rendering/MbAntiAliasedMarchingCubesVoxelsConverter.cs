/*
 * Rebuilds one marching-cubes cell at a time and places each edge vertex at a sub-voxel position
 * read from the neighbouring voxels' surface distances, not at a fixed midpoint. marchCube skips
 * cells whose case has not changed. Otherwise it queues the cell's old triangles in the shared
 * removal list and releases their vertex reference counts before emitting new geometry. Edge
 * vertices are kept in a map shared with neighbouring cells, so a vertex computed by one cell is
 * reused by the next. New vertices, UVs and triangles are appended to the base converter's arrays.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    /// <summary>
    /// Subclass that overrides marchCube alone; grid sizes, lookup tables, output arrays and the
    /// removal bookkeeping come from MbMarchingCubesVoxelsConverter.
    /// </summary>
    public class MbAntiAliasedMarchingCubesVoxelsConverter : MbMarchingCubesVoxelsConverter
    {
        public MbAntiAliasedMarchingCubesVoxelsConverter() :
          base()
        {
        }

        /// <summary>
        /// Passes the voxel object to the base converter; the parameterless form leaves the voxels
        /// to be supplied later through setVoxels, as MbCuttableVoxelizedObject does.
        /// </summary>
        public MbAntiAliasedMarchingCubesVoxelsConverter(MbVoxelizedObject pVoxels) :
          base(pVoxels)
        {
        }


        override protected void marchCube(MbMarchingCubesCubeData pCube)
        {
            // Flat cell index with x varying fastest, then y, then z; in a 4x4 grid, cell (1,2,3)
            // gives 3*16 + 2*4 + 1 = 57. It is recorded once for each triangle emitted below.
            int lIndex = pCube.mCubeZ * mNbCubesX * mNbCubesY + pCube.mCubeY * mNbCubesX + pCube.mCubeX;
            int lCaseIndex = calcCaseIndex(pCube);
            // An unchanged case means the cell's existing triangles stand; returning here leaves
            // them and their vertices in place.
            if (lCaseIndex == pCube.mPreviousUpdateCaseId)
            {
                return;
            }
            pCube.mPreviousUpdateCaseId = lCaseIndex;
            int lEdgeFlags, i, j;
            float dist = 0.5f;
            MbVoxelsToMeshVerticesUVSide UVSide;
            int[] EdgeVertex = new int[12];
            Vector3 cubePosition;
            Vector2 UV;

            bool leftRightBorder, topBottomBorder, frontBackBorder;


            // Every triangle the cell produced earlier is queued for removal, and each of its
            // three vertices loses one reference.
            for (int v = 0; v < pCube.mContainedTrianglesId.Count; v++)
            {
                int trianglesOfCubeId = pCube.mContainedTrianglesId[v];
                int k2 = 0;
                // Finds the first larger entry, so the removal list stays in ascending order after
                // the insert.
                while (k2 < mTrianglesToRemove.Count && mTrianglesToRemove[k2] < trianglesOfCubeId)
                {
                    k2++;
                }
                mTrianglesToRemove.Insert(k2, trianglesOfCubeId);
                mVerticesNbConnectedTriangles[mTrianglesArray[(trianglesOfCubeId * 3)]]--;
                mVerticesNbConnectedTriangles[mTrianglesArray[(trianglesOfCubeId * 3) + 1]]--;
                mVerticesNbConnectedTriangles[mTrianglesArray[(trianglesOfCubeId * 3) + 2]]--;
            }
            // Each of the 12 low bits marks a cube edge that the surface crosses. Zero means the
            // cell is wholly inside or outside, so once the old triangles are queued there is
            // nothing to add.
            lEdgeFlags = MbMarchingCubesConstants.cCubeEdgeFlags[lCaseIndex];
            if (lEdgeFlags == 0)
            {
                return;
            }
            // A cell is on a border when it is first or last along that axis; in such cells, edges
            // along that axis get their vertex pinned to an edge end below.
            leftRightBorder = pCube.mCubeX == 0 || pCube.mCubeX == mNbCubesX - 1;
            topBottomBorder = pCube.mCubeY == 0 || pCube.mCubeY == mNbCubesY - 1;
            frontBackBorder = pCube.mCubeZ == 0 || pCube.mCubeZ == mNbCubesZ - 1;
            // The cell's own UV side wins; VTMV_SIDE_NONE falls back to the converter-wide mode.
            UVSide = (pCube.mUVSide != MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_NONE) ? pCube.mUVSide : mUVMode;
            // Cell corner in object space, with the object centred on its origin. Cell index 1
            // maps to the minimum corner, so index 0 lies one voxel outside it. With size.x 2,
            // voxel size 0.1 and cubeX 1, x is -1.
            cubePosition = new Vector3
                    (-mVoxels.mSize.x / 2f + (pCube.mCubeX - 1) * mVoxels.mVoxelSize.x,
                    -mVoxels.mSize.y / 2f + (pCube.mCubeY - 1) * mVoxels.mVoxelSize.y,
                    -mVoxels.mSize.z / 2f + (pCube.mCubeZ - 1) * mVoxels.mVoxelSize.z);
            // Base UV of the cell is the portion's offset (x,y) plus its extent (z,w) times the
            // cell's fraction across the grid; width 11 and cubeX 6 give 5/10, half the portion.
            // XZ mode takes v from depth, other modes from height.
            if (UVSide == MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ)
            {
                UV = new Vector2(
                  mUVModesTexturePortions[UVSide].x + mUVModesTexturePortions[UVSide].z * (pCube.mCubeX - 1) / (mVoxels.mWidth - 1),
                  mUVModesTexturePortions[UVSide].y + mUVModesTexturePortions[UVSide].w * (pCube.mCubeZ - 1) / (mVoxels.mDepth - 1));
            }
            else
            {
                UV = new Vector2(
                  mUVModesTexturePortions[UVSide].x + mUVModesTexturePortions[UVSide].z * (pCube.mCubeX - 1) / (mVoxels.mWidth - 1),
                  mUVModesTexturePortions[UVSide].y + mUVModesTexturePortions[UVSide].w * (pCube.mCubeY - 1) / (mVoxels.mHeight - 1));
            }

            for (i = 0; i < 12; i++)
            {
                if ((lEdgeFlags & (1 << i)) != 0)
                {
                    int lCenterVertexId = pCube.mEdgeIdToCenterVertexId[i];
                    // Only the first cell to reach a shared edge computes its vertex; later cells
                    // take the stored mesh index in the else branch.
                    if (mCenterVertexIdToMeshVertexId[lCenterVertexId] == MbMarchingCubesVoxelsConverter.C_EDGE_VERTEX_NOT_CREATED)
                    {
                        int lVoxelFlag1 = pCube.mVoxelsFlags[MbMarchingCubesConstants.cEdgeConnection[i, 0]];
                        int lVoxelFlag2 = pCube.mVoxelsFlags[MbMarchingCubesConstants.cEdgeConnection[i, 1]];
                        // In a border cell, an edge along a border axis puts its vertex at an end:
                        // the far end (1) when the edge's first voxel lies completely outside the
                        // grid, else the first end (0).
                        if ((leftRightBorder && MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0])
                            || (topBottomBorder && MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1])
                            || (frontBackBorder && MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2]))
                        {
                            if (lVoxelFlag1 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID)
                            {
                                dist = 1f;
                            }
                            else
                            {
                                dist = 0f;
                            }
                        }
                        else if (lVoxelFlag1 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION
                          || lVoxelFlag2 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION)
                        {
                            // Next to a static region the vertex snaps to the static voxel's
                            // corner: 0 when the first voxel is static, 1 when only the second is.
                            dist = (lVoxelFlag1 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION) ? 0f : 1f;
                        }
                        //when one and only one of the border voxel is filled, we compute the distance of the border voxel relative to the
                        //voxel boundary
                        else
                        {

                            // A filled first voxel gives the distance from the first end, using
                            // its mDistToSurface component along the axis the edge runs on.
                            bool borderVoxelIsFilled = false;
                            float borderVoxelFilledDist = 0f;
                            if (lVoxelFlag1 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_EXISTS && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mState)
                            {
                                borderVoxelIsFilled = true;
                                if (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0])
                                {
                                    borderVoxelFilledDist = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mDistToSurface.x;
                                }
                                else if (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1])
                                {
                                    borderVoxelFilledDist = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mDistToSurface.y;
                                }
                                else if (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2])
                                {
                                    borderVoxelFilledDist = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mDistToSurface.z;
                                }
                            }

                            float filledVoxelDist = 0f;
                            if (lVoxelFlag2 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_EXISTS && (pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mState))
                            {
                                if (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0])
                                {
                                    filledVoxelDist = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mDistToSurface.x;
                                }
                                else if (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1])
                                {
                                    filledVoxelDist = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mDistToSurface.y;
                                }
                                else if (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2])
                                {
                                    filledVoxelDist = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mDistToSurface.z;
                                }
                            }


                            // A filled first voxel takes precedence. When neither voxel is filled,
                            // filledVoxelDist stays 0 and dist becomes 1.
                            if (borderVoxelIsFilled)
                            {
                                dist = borderVoxelFilledDist;
                            }
                            else
                            {
                                // The second voxel's distance is measured from the other end, so
                                // it is flipped: a filled second voxel with 0.3 gives dist 0.7.
                                dist = 1f - filledVoxelDist;
                            }
                        }


                        // Vertex position is the cell corner plus the first end's corner offset
                        // plus dist along the edge direction, in voxel units, scaled per axis by
                        // the voxel size.
                        Vector3 vert = new Vector3(
                            cubePosition.x + (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 0] + dist * MbMarchingCubesConstants.cEdgeDirection[i, 0]) * mVoxels.mVoxelSize.x,
                            cubePosition.y + (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 1] + dist * MbMarchingCubesConstants.cEdgeDirection[i, 1]) * mVoxels.mVoxelSize.y,
                            cubePosition.z + (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 2] + dist * MbMarchingCubesConstants.cEdgeDirection[i, 2]) * mVoxels.mVoxelSize.z);
                        Vector2 currentvertUV;
                        // UV continues from the cell's base UV by the same local offset, divided
                        // by the grid dimension on that axis and scaled by the portion's extent.
                        if (UVSide == MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ)
                        {
                            currentvertUV = new Vector2(
                               UV.x + mUVModesTexturePortions[UVSide].z * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 0] + dist * MbMarchingCubesConstants.cEdgeDirection[i, 0]) * (1f / mVoxels.mWidth),
                               UV.y + mUVModesTexturePortions[UVSide].w * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 2] + dist * MbMarchingCubesConstants.cEdgeDirection[i, 2]) * (1f / mVoxels.mDepth));
                        }
                        else
                        {
                            currentvertUV = new Vector2(
                               UV.x + mUVModesTexturePortions[UVSide].z * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 0] + dist * MbMarchingCubesConstants.cEdgeDirection[i, 0]) * (1f / mVoxels.mWidth),
                               UV.y + mUVModesTexturePortions[UVSide].w * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 1] + dist * MbMarchingCubesConstants.cEdgeDirection[i, 1]) * (1f / mVoxels.mHeight));
                        }

                        //apply sub voxel modification to MetaBall surface
                        if (lVoxelFlag1 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_EXISTS
                          && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mState
                          && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptedOnBuild)
                        {
                            // The offset is applied only on axes the edge does not run along, so
                            // the distance along the edge stays as computed. The first voxel takes
                            // precedence over the second.
                            vert.x += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0] == false) ? pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptOffset.x * mVoxels.mVoxelSize.x : 0f;
                            vert.y += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1] == false) ? pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptOffset.y * mVoxels.mVoxelSize.y : 0f;
                            vert.z += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2] == false) ? pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptOffset.z * mVoxels.mVoxelSize.z : 0f;
                        }
                        else if (lVoxelFlag2 == MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_EXISTS
                          && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mState
                          && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptedOnBuild)
                        {
                            vert.x += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0] == false) ? pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptOffset.x * mVoxels.mVoxelSize.x : 0f;
                            vert.y += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1] == false) ? pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptOffset.y * mVoxels.mVoxelSize.y : 0f;
                            vert.z += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2] == false) ? pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptOffset.z * mVoxels.mVoxelSize.z : 0f;
                        }
                        mVerticesArray[mVerticesArrayLength] = vert;
                        mUVsArray[mVerticesArrayLength] = currentvertUV;
                        // New vertices start with no referencing triangles; the triangle loop
                        // below raises the count for each use.
                        mVerticesNbConnectedTriangles[mVerticesArrayLength] = 0;
                        mVerticesArrayLength++;

                        EdgeVertex[i] = mVerticesArrayLength - 1;

                        //store computed mesh vertex for potential further reuse
                        mCenterVertexIdToMeshVertexId[lCenterVertexId] = EdgeVertex[i];
                    }
                    else
                    {
                        EdgeVertex[i] = mCenterVertexIdToMeshVertexId[lCenterVertexId];
                    }
                }
            }
            // A case yields at most five triangles; a negative entry in the connection table ends
            // the list early.
            for (i = 0; i < 5; i++)
            {
                if (MbMarchingCubesConstants.cTriangleConnectionTable[lCaseIndex, 3 * i] < 0)
                {
                    break;
                }
                for (j = 0; j < 3; j++)
                {
                    // mWindingOrder reorders each triangle's three corners, which decides which
                    // way the emitted triangle faces.
                    int vert = MbMarchingCubesConstants.cTriangleConnectionTable[lCaseIndex, (3 * i) + mWindingOrder[j]];
                    mTrianglesArray[mTrianglesArrayLength] = EdgeVertex[vert];
                    mVerticesNbConnectedTriangles[EdgeVertex[vert]]++;
                    mTrianglesArrayLength++;
                }
                // Adds one cell index per emitted triangle, tying the triangle to the cell that
                // produced it.
                mTrianglesCube.Add(lIndex);
            }
        }
    }
}
