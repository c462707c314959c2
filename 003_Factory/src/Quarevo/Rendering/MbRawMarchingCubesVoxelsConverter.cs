/*
 * Turns one marching-cubes cell of a voxel grid into mesh vertices, UVs and triangles, updating
 * shared mesh buffers incrementally. marchCube recomputes the cell's case index and stops if it
 * matches the last update. Otherwise it queues the cell's previous triangles for removal in a
 * sorted list and lowers the triangle counts of their vertices. It then places one vertex per
 * crossed edge, reusing any vertex already made for that edge through a grid-wide edge-to-vertex
 * map so neighbouring cells share vertices. Finally it appends triangles from the connection
 * table, raising vertex counts and recording the owning cell of each triangle.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbRawMarchingCubesVoxelsConverter : MbMarchingCubesVoxelsConverter
    {
        #region METHODS
        public MbRawMarchingCubesVoxelsConverter() : base()
        {
            
        }

        public MbRawMarchingCubesVoxelsConverter(MbVoxelizedObject pVoxels) : base(pVoxels)
        {
            
        }

        protected override void marchCube(MbMarchingCubesCubeData pCube)
        {
            // Flat cell index with x fastest, then y, then z; e.g. with 10 by 8 cells in x and y,
            // cell (3,2,1) gives 1*80 + 2*10 + 3 = 103.
            int cubeId = (pCube.mCubeZ * mNbCubesX * mNbCubesY) + (pCube.mCubeY * mNbCubesX) + pCube.mCubeX;
            int caseIndex = calcCaseIndex(pCube);

            // If the case has not changed do not update triangle and vertices informations
            if (caseIndex == pCube.mPreviousUpdateCaseId) return;
            // Stored before the empty-case return below, so an empty case is remembered too and an
            // unchanged next call skips all work.
            pCube.mPreviousUpdateCaseId = caseIndex;

            // Update triangles and vertices of the object wich are affected by the data
            for (int i = 0; i < pCube.mContainedTrianglesId.Count; i++)
            {
                int id = pCube.mContainedTrianglesId[i];
                int j = 0;
                // Linear insertion keeps mTrianglesToRemove in ascending order; equal ids are not
                // merged, and a duplicate lands before the existing entry.
                while (j < mTrianglesToRemove.Count && mTrianglesToRemove[j] < id) { j++; }
                mTrianglesToRemove.Insert(j, id);

                // Each of the old triangle's three vertices loses one reference; new triangles
                // that use a vertex raise its count again.
                mVerticesNbConnectedTriangles[mTrianglesArray[id * 3]]--;
                mVerticesNbConnectedTriangles[mTrianglesArray[(id * 3) + 1]]--;
                mVerticesNbConnectedTriangles[mTrianglesArray[(id * 3) + 2]]--;
            }

            // Get the list of edges associated to the case index.
            // Each edge is connected to a center vertex
            int edgeFlags = MbMarchingCubesConstants.cCubeEdgeFlags[caseIndex];
            // No edge is crossed, so the old triangles stay queued for removal and no new geometry
            // is made.
            if (edgeFlags == 0) return;

            // Determines if the Cube is on a border
            var cubeIsOnGridBorderX = (pCube.mCubeX == 0 || pCube.mCubeX == mNbCubesX - 1);
            var cubeIsOnGridBorderY = (pCube.mCubeY == 0 || pCube.mCubeY == mNbCubesY - 1);
            var cubeIsOnGridBorderZ = (pCube.mCubeZ == 0 || pCube.mCubeZ == mNbCubesZ - 1);

            // A per-cell UV side overrides the converter-wide mode only when it is set.
            var uvSide = (pCube.mUVSide != MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_NONE) ? pCube.mUVSide : this.mUVMode;

            // Init ratio
            float ratio = 0.5f;

            // Get the lower corner of the cube
            Vector3 lowerCorner = new Vector3(
                -mVoxels.mSize.x / 2.0f + ((pCube.mCubeX - 1) * mVoxels.mVoxelSize.x),
                -mVoxels.mSize.y / 2.0f + ((pCube.mCubeY - 1) * mVoxels.mVoxelSize.y),
                -mVoxels.mSize.z / 2.0f + ((pCube.mCubeZ - 1) * mVoxels.mVoxelSize.z)
            );

            // Calculates UVs
            Vector2 uv;
            // The cell's base UV is the texture portion's origin (entries 0 and 1) plus its size
            // (entries 2 and 3) times the cell's fraction of the grid, shifted by one cell; e.g.
            // width 11 and mCubeX 6 give 5/10, half way across the portion. XZ uses depth for v,
            // every other side uses height.
            if (uvSide == MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ)
            {
                uv = new Vector2(
                    mUVModesTexturePortions[uvSide][0] + mUVModesTexturePortions[uvSide][2] * (float)(pCube.mCubeX - 1) / (float)(mVoxels.mWidth - 1),
                    mUVModesTexturePortions[uvSide][1] + mUVModesTexturePortions[uvSide][3] * (float)(pCube.mCubeZ - 1) / (float)(mVoxels.mDepth - 1)
                );
            }
            else
            {
                uv = new Vector2(
                    mUVModesTexturePortions[uvSide][0] + mUVModesTexturePortions[uvSide][2] * (float)(pCube.mCubeX - 1) / (float)(mVoxels.mWidth - 1),
                    mUVModesTexturePortions[uvSide][1] + mUVModesTexturePortions[uvSide][3] * (float)(pCube.mCubeY - 1) / (float)(mVoxels.mHeight - 1)
                );
            }

            // Get the linked vertices of each triangle edge
            var edgeIds = new int[12];
            for (int i = 0; i < 12; i++)
            {
                if ((edgeFlags & (1 << i)) != 0)
                {
                    // The cell's local edge maps to a grid-wide edge id whose mesh vertex is
                    // created once and then reused by each cell sharing that edge.
                    int vertexPositionId = pCube.mEdgeIdToCenterVertexId[i];
                    int vertexId = mCenterVertexIdToMeshVertexId[vertexPositionId];
                    if (vertexId == C_EDGE_VERTEX_NOT_CREATED)
                    {
                        int i0 = pCube.mVoxelsFlags[MbMarchingCubesConstants.cEdgeConnection[i, 0]];
                        int i1 = pCube.mVoxelsFlags[MbMarchingCubesConstants.cEdgeConnection[i, 1]];

                        // On a boundary cell, an edge along a boundary axis puts its vertex at the
                        // second corner (ratio 1) when the first lies wholly outside the grid,
                        // otherwise at the first corner (ratio 0).
                        if (
                            (cubeIsOnGridBorderX && MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0]) ||
                            (cubeIsOnGridBorderY && MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1]) ||
                            (cubeIsOnGridBorderZ && MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2])
                            )
                        {
                            if (i0 == C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID)
                            {
                                ratio = 1.0f;
                            }
                            else
                            {
                                ratio = 0.0f;
                            }
                        }
                        else if (i0 == C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION || i1 == C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION)
                        {
                            // A static-region corner pins the vertex to itself: ratio 0 if the
                            // first corner is static, 1 if only the second is; if both are, the
                            // first wins.
                            ratio = (i0 == C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION) ? 0.0f : 1.0f;
                        }
                        else
                        {
                            // Test if one of the voxel is activated
                            bool isI0Activated = false;
                            float ratiot_i0 = 0.0f;
                            if (i0 == C_CUBE_VOXEL_EXISTS)
                            {
                                if (pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mState)
                                {
                                    isI0Activated = true;
                                    ratiot_i0 = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mDistToSurface.x;
                                }
                            }
                            float ratiot_i1 = 0.0f;
                            if (i1 == C_CUBE_VOXEL_EXISTS)
                            {
                                if (pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mState)
                                {
                                    ratiot_i1 = pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mDistToSurface.x;
                                }
                            }

                            // The ratio is the first corner's x distance when that corner exists
                            // and is active, else one minus the second corner's, so an absent or
                            // inactive second corner gives 1. With default distances (one when
                            // active), an active first corner yields 1 and an active second corner
                            // alone yields 0, putting the vertex on the inactive end.
                            if (isI0Activated)
                            {
                                ratio = ratiot_i0;
                            }
                            else
                            {
                                ratio = 1.0f - ratiot_i1;
                            }
                        }

                        
                        // Position is the lower corner plus the first end's corner offset plus
                        // ratio along the edge direction, scaled by voxel size; the lower corner
                        // uses index minus one, so cell 1 starts at -size/2. E.g. voxel size 2,
                        // offset 0, direction x, ratio 0.25 gives lowerCorner.x + 0.5.
                        Vector3 currentEdge = new Vector3(
                            lowerCorner.x + (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 0] + ratio * MbMarchingCubesConstants.cEdgeDirection[i, 0]) * mVoxels.mVoxelSize.x,
                            lowerCorner.y + (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 1] + ratio * MbMarchingCubesConstants.cEdgeDirection[i, 1]) * mVoxels.mVoxelSize.y,
                            lowerCorner.z + (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 2] + ratio * MbMarchingCubesConstants.cEdgeDirection[i, 2]) * mVoxels.mVoxelSize.z);

                        // Calculates UVs
                        Vector2 edgeUV;
                        // The vertex UV adds the same in-cell offset to the cell's base UV, scaled
                        // by the portion size over the voxel count on that axis.
                        if (uvSide == MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ)
                        {
                            edgeUV = new Vector2(
                                uv.x + mUVModesTexturePortions[uvSide][2] * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 0] + ratio * MbMarchingCubesConstants.cEdgeDirection[i, 0]) * (1.0f / mVoxels.mWidth),
                                uv.y + mUVModesTexturePortions[uvSide][3] * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 2] + ratio * MbMarchingCubesConstants.cEdgeDirection[i, 2]) * (1.0f / mVoxels.mDepth)
                                );
                        }
                        else
                        {
                            edgeUV = new Vector2(
                                uv.x + mUVModesTexturePortions[uvSide][2] * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 0] + ratio * MbMarchingCubesConstants.cEdgeDirection[i, 0]) * (1.0f / mVoxels.mWidth),
                                uv.y + mUVModesTexturePortions[uvSide][3] * (MbMarchingCubesConstants.cVertexOffset[MbMarchingCubesConstants.cEdgeConnection[i, 0], 1] + ratio * MbMarchingCubesConstants.cEdgeDirection[i, 1]) * (1.0f / mVoxels.mHeight)
                                );
                        }

                        // Add sculpt offsets on vertices
                        if (i0 == C_CUBE_VOXEL_EXISTS && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mState && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptedOnBuild)
                        {
                            // The sculpt offset comes from the first end if it is active and
                            // sculpted, otherwise from the second; it applies only on axes the
                            // edge does not run along, so the interpolated place along the edge is
                            // kept.
                            currentEdge.x += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0]) ? 0.0f : pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptOffset.x * mVoxels.mVoxelSize.x;
                            currentEdge.y += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1]) ? 0.0f : pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptOffset.y * mVoxels.mVoxelSize.y;
                            currentEdge.z += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2]) ? 0.0f : pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 0]].mSculptOffset.z * mVoxels.mVoxelSize.z;
                        }
                        else if (i1 == C_CUBE_VOXEL_EXISTS && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mState && pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptedOnBuild)
                        {
                            currentEdge.x += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 0]) ? 0.0f : pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptOffset.x * mVoxels.mVoxelSize.x;
                            currentEdge.y += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 1]) ? 0.0f : pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptOffset.y * mVoxels.mVoxelSize.y;
                            currentEdge.z += (MbMarchingCubesConstants.cEdgeNonNullDirection[i, 2]) ? 0.0f : pCube.mRefVoxelsAttribs[MbMarchingCubesConstants.cEdgeConnection[i, 1]].mSculptOffset.z * mVoxels.mVoxelSize.z;
                        }

                        // Creates the vertex position
                        mVerticesArray[mVerticesArrayLength] = currentEdge;
                        // The new vertex takes the next free slot, and its position and UV share
                        // that index.
                        mUVsArray[mVerticesArrayLength] = edgeUV;
                        mVerticesArrayLength++;

                        edgeIds[i] = mVerticesArrayLength - 1;
                        // Recording the index in the shared map lets later cells reuse this vertex
                        // instead of duplicating it.
                        mCenterVertexIdToMeshVertexId[vertexPositionId] = edgeIds[i];
                    }
                    else
                    {
                        edgeIds[i] = vertexId;
                    }
                }
            }

            // Create the triangles
            for (int i = 0; i < 5 && MbMarchingCubesConstants.cTriangleConnectionTable[caseIndex, 3 * i] >= 0; i++)
            {
                // A case row holds at most five triangles of three edge ids and ends at the first
                // negative entry; mWindingOrder permutes each triangle's corners before writing,
                // which sets the face winding.
                for (int j = 0; j < 3; j++)
                {
                    int edge = MbMarchingCubesConstants.cTriangleConnectionTable[caseIndex, 3 * i + mWindingOrder[j]];
                    mTrianglesArray[mTrianglesArrayLength] = edgeIds[edge];
                    // Each index written raises that vertex's triangle count, matching the
                    // decrements made when triangles are queued for removal.
                    mVerticesNbConnectedTriangles[edgeIds[edge]]++;
                    mTrianglesArrayLength++;
                }
                // One cell id is added per triangle, in the same order the triangles are appended.
                mTrianglesCube.Add(cubeId);
            }
        }
        #endregion
    }
}
