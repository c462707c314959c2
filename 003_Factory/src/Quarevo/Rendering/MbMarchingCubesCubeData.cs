/*
 * Holds the mutable state of one cube cell in a voxel grid, exposed as public fields for other
 * code to read and update. The constructor stores the cell's integer coordinates and UV side,
 * starts all eight corner flags at the outside-grid constant, and creates empty per-corner,
 * per-edge and triangle collections.
 */
using System.Collections.Generic;

namespace Quarevo.Rendering
{
    public class MbMarchingCubesCubeData
    {
        public MbMarchingCubesCubeData(int pCubeX, int pCubeY, int pCubeZ, MbVoxelsToMeshVerticesUVSide pUVSide)
        {
            mCubeX = pCubeX;
            mCubeY = pCubeY;
            mCubeZ = pCubeZ;

            // Init voxel flags
            mVoxelsFlags = new int[]
            {
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID,
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID,
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID,
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID,
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID,
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID,
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID,
                MbMarchingCubesVoxelsConverter.C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID
            };

            // Init voxel attribs
            mRefVoxelsAttribs = new MbVoxelAttributes[8];

            // Init contained triangles
            mContainedTrianglesId = new List<int>();

            mPreviousUpdateCaseId = 0;
            // Twelve slots, one per cube edge, all starting at 0 until other code writes vertex
            // ids into them.
            mEdgeIdToCenterVertexId = new int[12];
            mUVSide = pUVSide;
        }

        public int mCubeX;
        public int mCubeY;
        public int mCubeZ;

        public int[] mVoxelsFlags;
        /// <summary>
        /// The eight slots stay null after construction; only other code fills them.
        /// </summary>
        public MbVoxelAttributes[] mRefVoxelsAttribs;

        public List<int> mContainedTrianglesId;

        /// <summary>
        /// Starts at 0 in the constructor.
        /// </summary>
        public int mPreviousUpdateCaseId;
        public int[] mEdgeIdToCenterVertexId;

        public MbVoxelsToMeshVerticesUVSide mUVSide;
    }
}
