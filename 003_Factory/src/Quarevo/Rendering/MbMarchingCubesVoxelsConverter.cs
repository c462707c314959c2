/*
 * Turns a sparse voxel object into a marching-cubes triangle mesh, held in fixed-capacity vertex,
 * UV, colour and triangle buffers that are passed whole to a Unity Mesh. Setup runs through init,
 * called from the voxel-taking constructor and from setVoxels. It builds a sparse dictionary of
 * cubes around the existing voxels, flags cube corners that lie in static regions, gives each cube
 * edge an id in a shared edge-vertex table, and writes static-region box faces at the start of the
 * buffers. Each update runs the subclass's marchCube on every cube; the base class then compacts
 * the triangle buffer and rebuilds each cube's list of owned triangles from a parallel
 * per-triangle owner list. updateMeshFromInternalStates copies the buffers into the mesh, and
 * removeDeprecatedVertices compacts away vertices whose triangle count reached zero, remapping
 * triangles and the edge table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quarevo.Rendering
{
    /// <summary>
    /// Base class for all marching cubes voxels converters.
    /// </summary>
    public abstract class MbMarchingCubesVoxelsConverter : MbVoxelsToMeshConverter
    {
        /// <summary>
        /// Fixed capacity of the vertex, UV, colour and connection-count buffers. init reallocates
        /// them at this same size and nothing else here resizes them. 65000 stays below the 65535
        /// vertices that Unity's default 16-bit mesh index format can address, which matters
        /// because the whole array is assigned to the mesh.
        /// </summary>
        protected static readonly int C_INTERNAL_ATTRIBUTES_ARRAYS_LENGTH = 65000;
        /// <summary>
        /// Capacity of the triangle index buffer: 360000 indices is 120000 triangles of three
        /// indices each. Slots past mTrianglesArrayLength hold zeros, so they form degenerate
        /// triangles on vertex 0 when the full array is assigned to the mesh.
        /// </summary>
        protected static readonly int C_INTERNAL_TRIANGLES_ARRAYS_LENGTH = 360000;

        /// <summary>
        /// The four sentinels are negative so they cannot be confused with a real vertex index or
        /// buffer position. This one marks an edge-table entry that has no mesh vertex yet.
        /// removeDeprecatedVertices also uses it as the new index of every vertex it deletes.
        /// </summary>
        public static readonly int C_EDGE_VERTEX_NOT_CREATED = -1;
        /// <summary>
        /// Corner flag that calcCaseIndex treats as empty without touching the corner's voxel
        /// reference.
        /// </summary>
        public static readonly int C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID = -2;
        /// <summary>
        /// Corner flag set by precomputeCubesIndices when the corner's voxel coordinates fall in a
        /// static region. calcCaseIndex counts such a corner as solid whatever its voxel state.
        /// </summary>
        public static readonly int C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION = -3;
        /// <summary>
        /// Corner flag for a corner backed by a voxel from mVoxels.mData. Its solid or empty state
        /// is then read from the matching mRefVoxelsAttribs entry.
        /// </summary>
        public static readonly int C_CUBE_VOXEL_EXISTS = -4;

        /// <summary>
        /// Static, so one array is shared by every converter instance, and SetWindingOrder changes
        /// it for all of them at once.
        /// </summary>
        protected static int[] mWindingOrder = new int[] { 0, 1, 2 };

        /// <summary>
        /// Cube grid dimensions, each one greater than the voxel grid along the same axis; they are
        /// set in precomputeCubesIndices and used to flatten cube coordinates into keys and edge
        /// ids.
        /// </summary>
        public int mNbCubesX;
        public int mNbCubesY;
        public int mNbCubesZ;
        /// <summary>
        /// Sparse: holds only cubes with at least one voxel of mVoxels.mData at a corner, keyed by
        /// x + y*mNbCubesX + z*mNbCubesX*mNbCubesY.
        /// </summary>
        public Dictionary<int, MbMarchingCubesCubeData> mCubes;

        /// <summary>
        /// Parallel vertex buffers: entry i of each array describes the same vertex, and only the
        /// first mVerticesArrayLength entries are live.
        /// </summary>
        protected Vector3[] mVerticesArray;
        protected Vector2[] mUVsArray;
        protected Color32[] mColorsArray;
        /// <summary>
        /// Three consecutive entries make one triangle; only the first mTrianglesArrayLength
        /// entries are live.
        /// </summary>
        protected int[] mTrianglesArray;
        protected int mVerticesArrayLength;
        protected int mTrianglesArrayLength;
        /// <summary>
        /// Per-vertex count of the triangles that use the vertex. removeDeprecatedVertices deletes
        /// vertices whose count is zero, so every triangle added or removed must adjust the counts
        /// of its three vertices.
        /// </summary>
        protected int[] mVerticesNbConnectedTriangles;
        /// <summary>
        /// One entry per triangle, in triangle order. Each entry holds the mCubes key of the cube
        /// that owns the triangle, or -1 for static-region triangles.
        /// updateInternalStatesFromVoxels rebuilds every cube's mContainedTrianglesId from this
        /// list, so it must stay the same length as mTrianglesArrayLength / 3.
        /// </summary>
        protected List<int> mTrianglesCube;
        /// <summary>
        /// Triangle numbers (index divided by 3) queued during marchCube for deletion. The
        /// compaction in updateInternalStatesFromVoxels needs them in ascending order with each
        /// listed once; a duplicate would shrink the buffer by one triangle too many.
        /// </summary>
        protected List<int> mTrianglesToRemove;
        /// <summary>
        /// Set true whenever init runs and set false by updateMeshFromInternalStates.
        /// </summary>
        protected bool mIsFirstUpdate;
        protected int[] mCubeEdgeIdToCenterVertexId;
        /// <summary>
        /// Indexed by the shared edge ids stored in each cube's mEdgeIdToCenterVertexId. Each entry
        /// holds the mesh vertex created on that edge, or C_EDGE_VERTEX_NOT_CREATED, so
        /// neighbouring cubes can reuse one vertex for a common edge.
        /// </summary>
        protected int[] mCenterVertexIdToMeshVertexId;

        public MbMarchingCubesVoxelsConverter()
            : base()
        {
            // This constructor does not call init, so the buffers, mCubes and the edge table stay
            // null until setVoxels is called.
            mTrianglesCube = new List<int>();
            mTrianglesToRemove = new List<int>();

            mIsFirstUpdate = true;
        }

        public MbMarchingCubesVoxelsConverter(MbVoxelizedObject pVoxels) : base(pVoxels)
        {
            // Builds all cube, edge-id and buffer state for the given voxel object.
            init();
        }

        public override void setVoxels(MbVoxelizedObject pVoxels)
        {
            // init runs after the base class has taken the new voxel object, and it discards every
            // buffer, cube and edge id derived from the previous one.
            base.setVoxels(pVoxels);
            init();
        }

        protected override void init()
        {
            base.init();

            // The order matters. The cube dictionary and mNbCubes* must exist before edge ids are
            // assigned, and precomputeCubeEdgeIdToCenterVertexId allocates the table that
            // clearCenterVertexIdToMeshVertexId then fills.
            precomputeCubesIndices();
            precomputeCubeEdgeIdToCenterVertexId();

            // The buffers are reallocated at full capacity on every init, so vertex and triangle
            // indices kept from a previous voxel object no longer mean anything.
            mVerticesArray = new Vector3[C_INTERNAL_ATTRIBUTES_ARRAYS_LENGTH];
            mUVsArray = new Vector2[C_INTERNAL_ATTRIBUTES_ARRAYS_LENGTH];
            mColorsArray = new Color32[C_INTERNAL_ATTRIBUTES_ARRAYS_LENGTH];
            mTrianglesArray = new int[C_INTERNAL_TRIANGLES_ARRAYS_LENGTH];
            mVerticesArrayLength = 0;
            mTrianglesArrayLength = 0;
            mVerticesNbConnectedTriangles = new int[C_INTERNAL_ATTRIBUTES_ARRAYS_LENGTH];

            // The static-region faces below never set a colour, so their vertices keep the white
            // written here.
            for (int i = 0; i < C_INTERNAL_ATTRIBUTES_ARRAYS_LENGTH; ++i)
            {
                mVerticesArray[i] = Vector3.zero;
                mUVsArray[i] = Vector2.zero;
                mColorsArray[i] = Color.white;
                mVerticesNbConnectedTriangles[i] = 0;
            }

            // Zeroed slots beyond mTrianglesArrayLength become degenerate triangles on vertex 0
            // once the whole array reaches the mesh.
            for (int i = 0; i < C_INTERNAL_TRIANGLES_ARRAYS_LENGTH; ++i)
            {
                mTrianglesArray[i] = 0;
            }

            // The owner list must be empty before static regions are generated, because that step
            // pads it with -1 up to the current triangle count.
            mTrianglesCube = new List<int>();
            mTrianglesToRemove = new List<int>();
            mIsFirstUpdate = true;

            // Starts with no edge holding a mesh vertex, so the first marchCube pass creates every
            // edge vertex it needs.
            clearCenterVertexIdToMeshVertexId();

            // Static-region faces are written before any marching, so they occupy the start of the
            // vertex and triangle buffers and own the first, -1, entries of mTrianglesCube.
            generateStaticRegionsVoxelsAndTriangles();
        }

        /// <summary>
        /// Appends, for each static voxel region, only those faces of its axis-aligned box that lie
        /// on the voxel grid's outer boundary; faces inside the grid are not emitted. Each emitted
        /// face adds four vertices and two triangles at the current ends of the buffers.
        /// </summary>
        protected void generateStaticRegionsVoxelsAndTriangles()
        {
            foreach (MbStaticVoxelsRegion lRegion in mVoxels.mStaticRegions)
            {
                // Local-space minimum corner of the region, with the voxel grid centred on the
                // origin. Example: mSize.x = 10, mVoxelSize.x = 0.5 and a start of 4 give -5 + 4 *
                // 0.5 = -3.
                Vector3 lPosition = new Vector3(-mVoxels.mSize.x / 2 + lRegion.mStartInVoxels[0] * mVoxels.mVoxelSize.x,
                                                        -mVoxels.mSize.y / 2 + lRegion.mStartInVoxels[1] * mVoxels.mVoxelSize.y,
                                                        -mVoxels.mSize.z / 2 + lRegion.mStartInVoxels[2] * mVoxels.mVoxelSize.z);
                // Region extent counted in voxels; the box corners below multiply it by mVoxelSize
                // to get distances.
                Vector3 lSize = new Vector3(lRegion.mSizeInVoxels[0], lRegion.mSizeInVoxels[1], lRegion.mSizeInVoxels[2]);

                // UV origin in the XZ texture portion. The formula uses the portion's x and y as
                // an offset and its z and w as a scale, applied to how far the region start lies
                // across the grid (0 at the low side, 1 at the high side).
                Vector2 stuv = new Vector2(mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ].x +
                                              mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ].z * (lPosition.x + mVoxels.mSize.x / 2) /
                                              mVoxels.mSize.x,
                                              mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ].y +
                                              mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ].w * (lPosition.z + mVoxels.mSize.z / 2) /
                                              mVoxels.mSize.z);
                // UV extent of the region in the XZ portion, taking the region size as a fraction
                // of width - 1 and depth - 1 voxels. Example: portion scale 1, a 3-voxel region
                // and mWidth = 7 give 3 / 6 = 0.5.
                Vector2 dsduv = new Vector2(mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ].z * lSize.x / (mVoxels.mWidth - 1),
                                               mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ].w * lSize.z / (mVoxels.mDepth - 1));
                // Same UV origin and extent for the XY texture portion, using the region's x and y
                // positions.
                Vector2 stxy = new Vector2(mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY].x +
                                              mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY].z * (lPosition.x + mVoxels.mSize.x / 2) /
                                              mVoxels.mSize.x,
                                              mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY].y +
                                              mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY].w * (lPosition.y + mVoxels.mSize.y / 2) /
                                              mVoxels.mSize.y);
                Vector2 dsdxy = new Vector2(mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY].z * lSize.x / (mVoxels.mWidth - 1),
                                               mUVModesTexturePortions[MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY].w * lSize.y / (mVoxels.mHeight - 1));

                // Box corners: lV0 is the minimum corner, lV1 adds the x extent, lV2 the y extent
                // and lV4 the z extent, and lV3, lV5, lV6 and lV7 combine them.
                Vector3 lV0 = lPosition;
                Vector3 lV1 = new Vector3(lPosition.x + lSize.x * mVoxels.mVoxelSize.x, lPosition.y, lPosition.z);
                Vector3 lV2 = new Vector3(lPosition.x, lPosition.y + lSize.y * mVoxels.mVoxelSize.y, lPosition.z);
                Vector3 lV3 = new Vector3(lPosition.x + lSize.x * mVoxels.mVoxelSize.x, lPosition.y + lSize.y * mVoxels.mVoxelSize.y, lPosition.z);

                Vector3 lV4 = new Vector3(lPosition.x, lPosition.y, lPosition.z + lSize.z * mVoxels.mVoxelSize.z);
                Vector3 lV5 = new Vector3(lPosition.x + lSize.x * mVoxels.mVoxelSize.x, lPosition.y, lPosition.z + lSize.z * mVoxels.mVoxelSize.z);
                Vector3 lV6 = new Vector3(lPosition.x, lPosition.y + lSize.y * mVoxels.mVoxelSize.y, lPosition.z + lSize.z * mVoxels.mVoxelSize.z);
                Vector3 lV7 = new Vector3(lPosition.x + lSize.x * mVoxels.mVoxelSize.x, lPosition.y + lSize.y * mVoxels.mVoxelSize.y,
                                              lPosition.z + lSize.z * mVoxels.mVoxelSize.z);

                // Per-corner UVs, the first group built from the XZ values and the second from the
                // XY values, picked per face below.
                Vector2 lMinXZMinUV = stuv;
                Vector2 lMaxXZMinUV = new Vector2(stuv.x + dsduv.x, stuv.y + 0);
                Vector2 lMinXZMaxUV = new Vector2(stuv.x + 0, stuv.y);
                Vector2 lMaxXZMaxUV = new Vector2(stuv.x + dsduv.x, stuv.y + 0);
                Vector2 lMinXYMinUV = new Vector2(stuv.x + 0, stuv.y + dsduv.y);
                Vector2 lMaxXYMinUV = new Vector2(stuv.x + dsduv.x, stuv.y + dsduv.y);
                Vector2 lMinXYMaxUV = new Vector2(stuv.x + 0, stuv.y + dsduv.y);
                Vector2 lMaxXYMaxUV = new Vector2(stuv.x + dsduv.x, stuv.y + dsduv.y);

                Vector2 lMinZMinUV = stxy;
                Vector2 lMaxZMinUV = new Vector2(stxy.x + dsdxy.x, stxy.y);
                Vector2 lMinZMaxUV = new Vector2(stxy.x + 0, stxy.y + dsdxy.y);
                Vector2 lMaxZMaxUV = new Vector2(stxy.x + dsdxy.x, stxy.y + dsdxy.y);
                Vector2 lMinXMinUV = new Vector2(stxy.x + 0, stxy.y);
                Vector2 lMaxXMinUV = new Vector2(stxy.x + dsdxy.x, stxy.y);
                Vector2 lMinXMaxUV = new Vector2(stxy.x + 0, stxy.y + dsdxy.y);
                Vector2 lMaxXMaxUV = new Vector2(stxy.x + dsdxy.x, stxy.y + dsdxy.y);


                //xmin
                if (lRegion.mStartInVoxels[0] == 0)
                {
                    // Low x face, emitted only when the region starts at voxel 0. The four
                    // vertices are stored around the quad so triangles (0,1,2) and (0,2,3) cover
                    // it. Example: with 8 vertices and 12 indices already used, this writes
                    // vertices 8 to 11 and indices 12 to 17 as 8,9,10,8,10,11.
                    mVerticesArray[mVerticesArrayLength] = lV4;
                    mVerticesArray[mVerticesArrayLength + 1] = lV6;
                    mVerticesArray[mVerticesArrayLength + 2] = lV2;
                    mVerticesArray[mVerticesArrayLength + 3] = lV0;
                    mUVsArray[mVerticesArrayLength] = lMinXYMinUV;
                    mUVsArray[mVerticesArrayLength + 1] = lMinXYMaxUV;
                    mUVsArray[mVerticesArrayLength + 2] = lMinXZMaxUV;
                    mUVsArray[mVerticesArrayLength + 3] = lMinXZMinUV;
                    mTrianglesArray[mTrianglesArrayLength] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 1] = mVerticesArrayLength + 1;
                    mTrianglesArray[mTrianglesArrayLength + 2] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 3] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 4] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 5] = mVerticesArrayLength + 3;
                    // Quad vertices 0 and 2 belong to both triangles, and 1 and 3 to one, which
                    // keeps the connection counts exact for removeDeprecatedVertices.
                    mVerticesNbConnectedTriangles[mVerticesArrayLength] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 1] += 1;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 2] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 3] += 1;
                    mVerticesArrayLength += 4;
                    mTrianglesArrayLength += 6;
                }

                //xmax
                if (lRegion.mStartInVoxels[0] + lRegion.mSizeInVoxels[0] == mVoxels.mWidth - 1)
                {
                    // High x face, emitted only when the region's end, start plus size, equals
                    // mWidth - 1.
                    mVerticesArray[mVerticesArrayLength] = lV1;
                    mVerticesArray[mVerticesArrayLength + 1] = lV3;
                    mVerticesArray[mVerticesArrayLength + 2] = lV7;
                    mVerticesArray[mVerticesArrayLength + 3] = lV5;
                    mUVsArray[mVerticesArrayLength] = lMaxXZMinUV;
                    mUVsArray[mVerticesArrayLength + 1] = lMaxXZMaxUV;
                    mUVsArray[mVerticesArrayLength + 2] = lMaxXYMaxUV;
                    mUVsArray[mVerticesArrayLength + 3] = lMaxXYMinUV;
                    mTrianglesArray[mTrianglesArrayLength] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 1] = mVerticesArrayLength + 1;
                    mTrianglesArray[mTrianglesArrayLength + 2] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 3] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 4] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 5] = mVerticesArrayLength + 3;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 1] += 1;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 2] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 3] += 1;
                    mVerticesArrayLength += 4;
                    mTrianglesArrayLength += 6;
                }

                //ymin
                if (lRegion.mStartInVoxels[1] == 0)
                {
                    // Low y face, emitted when the region starts at y voxel 0; it uses the same
                    // quad layout and counts.
                    mVerticesArray[mVerticesArrayLength] = lV4;
                    mVerticesArray[mVerticesArrayLength + 1] = lV0;
                    mVerticesArray[mVerticesArrayLength + 2] = lV1;
                    mVerticesArray[mVerticesArrayLength + 3] = lV5;
                    mUVsArray[mVerticesArrayLength] = lMinXYMinUV;
                    mUVsArray[mVerticesArrayLength + 1] = lMinXZMinUV;
                    mUVsArray[mVerticesArrayLength + 2] = lMaxXZMinUV;
                    mUVsArray[mVerticesArrayLength + 3] = lMaxXYMinUV;
                    mTrianglesArray[mTrianglesArrayLength] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 1] = mVerticesArrayLength + 1;
                    mTrianglesArray[mTrianglesArrayLength + 2] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 3] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 4] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 5] = mVerticesArrayLength + 3;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 1] += 1;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 2] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 3] += 1;
                    mVerticesArrayLength += 4;
                    mTrianglesArrayLength += 6;
                }

                //ymax
                if (lRegion.mStartInVoxels[1] + lRegion.mSizeInVoxels[1] == mVoxels.mHeight - 1)
                {
                    // High y face, emitted when start plus size equals mHeight - 1.
                    mVerticesArray[mVerticesArrayLength] = lV2;
                    mVerticesArray[mVerticesArrayLength + 1] = lV6;
                    mVerticesArray[mVerticesArrayLength + 2] = lV7;
                    mVerticesArray[mVerticesArrayLength + 3] = lV3;
                    mUVsArray[mVerticesArrayLength] = lMinXZMaxUV;
                    mUVsArray[mVerticesArrayLength + 1] = lMinXYMaxUV;
                    mUVsArray[mVerticesArrayLength + 2] = lMaxXYMaxUV;
                    mUVsArray[mVerticesArrayLength + 3] = lMaxXZMaxUV;
                    mTrianglesArray[mTrianglesArrayLength] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 1] = mVerticesArrayLength + 1;
                    mTrianglesArray[mTrianglesArrayLength + 2] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 3] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 4] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 5] = mVerticesArrayLength + 3;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 1] += 1;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 2] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 3] += 1;
                    mVerticesArrayLength += 4;
                    mTrianglesArrayLength += 6;
                }

                //zmin
                if (lRegion.mStartInVoxels[2] == 0)
                {
                    // Low z face, emitted when the region starts at z voxel 0; its UVs come from
                    // the XY portion.
                    mVerticesArray[mVerticesArrayLength] = lV0;
                    mVerticesArray[mVerticesArrayLength + 1] = lV2;
                    mVerticesArray[mVerticesArrayLength + 2] = lV3;
                    mVerticesArray[mVerticesArrayLength + 3] = lV1;
                    mUVsArray[mVerticesArrayLength] = lMinZMinUV;
                    mUVsArray[mVerticesArrayLength + 1] = lMinZMaxUV;
                    mUVsArray[mVerticesArrayLength + 2] = lMaxZMaxUV;
                    mUVsArray[mVerticesArrayLength + 3] = lMaxZMinUV;
                    mTrianglesArray[mTrianglesArrayLength] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 1] = mVerticesArrayLength + 1;
                    mTrianglesArray[mTrianglesArrayLength + 2] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 3] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 4] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 5] = mVerticesArrayLength + 3;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 1] += 1;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 2] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 3] += 1;
                    mVerticesArrayLength += 4;
                    mTrianglesArrayLength += 6;
                }

                //zmax
                if (lRegion.mStartInVoxels[2] + lRegion.mSizeInVoxels[2] == mVoxels.mDepth - 1)
                {
                    // High z face, emitted when start plus size equals mDepth - 1; its UVs also
                    // come from the XY portion.
                    mVerticesArray[mVerticesArrayLength] = lV5;
                    mVerticesArray[mVerticesArrayLength + 1] = lV7;
                    mVerticesArray[mVerticesArrayLength + 2] = lV6;
                    mVerticesArray[mVerticesArrayLength + 3] = lV4;
                    mUVsArray[mVerticesArrayLength] = lMaxXMinUV;
                    mUVsArray[mVerticesArrayLength + 1] = lMaxXMaxUV;
                    mUVsArray[mVerticesArrayLength + 2] = lMinXMaxUV;
                    mUVsArray[mVerticesArrayLength + 3] = lMinXMinUV;
                    mTrianglesArray[mTrianglesArrayLength] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 1] = mVerticesArrayLength + 1;
                    mTrianglesArray[mTrianglesArrayLength + 2] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 3] = mVerticesArrayLength;
                    mTrianglesArray[mTrianglesArrayLength + 4] = mVerticesArrayLength + 2;
                    mTrianglesArray[mTrianglesArrayLength + 5] = mVerticesArrayLength + 3;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 1] += 1;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 2] += 2;
                    mVerticesNbConnectedTriangles[mVerticesArrayLength + 3] += 1;
                    mVerticesArrayLength += 4;
                    mTrianglesArrayLength += 6;
                }

                // This adds one -1 owner for each triangle that has no owner entry yet, which
                // covers only this region's triangles. Keep this in step with how mTrianglesCube
                // is indexed.
                for (int j = mTrianglesCube.Count; j < mTrianglesArrayLength / 3; j++)
                {
                    mTrianglesCube.Add(-1);
                }
            }
        }

        /// <summary>
        /// Marks every shared edge as having no mesh vertex. The table must already have been
        /// allocated by precomputeCubeEdgeIdToCenterVertexId.
        /// </summary>
        protected void clearCenterVertexIdToMeshVertexId()
        {
            for (int i = 0; i < mCenterVertexIdToMeshVertexId.Length; ++i)
            {
                mCenterVertexIdToMeshVertexId[i] = C_EDGE_VERTEX_NOT_CREATED;
            }
        }

        /// <summary>
        /// Gives each cube's twelve edges ids in one shared id space, so the same id reached from
        /// neighbouring cubes selects the same entry of mCenterVertexIdToMeshVertexId. The space is
        /// a chain of blocks: three interior blocks by edge direction, six face-boundary blocks and
        /// six grid-edge blocks.
        /// </summary>
        protected void precomputeCubeEdgeIdToCenterVertexId()
        {
            // Interior block sizes by edge direction; for example, edges along x number mNbCubesX
            // * (mNbCubesY + 1) * (mNbCubesZ + 1).
            int lNbXFacesVertices = mNbCubesX * (mNbCubesY + 1) * (mNbCubesZ + 1);
            int lNbYFacesVertices = (mNbCubesX + 1) * mNbCubesY * (mNbCubesZ + 1);
            int lNbZFacesVertices = (mNbCubesX + 1) * (mNbCubesY + 1) * mNbCubesZ;

            // Sizes of the blocks used for cubes on each of the six grid faces.
            int lNbXminFacesVertices = mNbCubesY * (mNbCubesZ + 1);
            int lNbXmaxFacesVertices = (mNbCubesY + 1) * mNbCubesZ;
            int lNbYminFacesVertices = mNbCubesY * (mNbCubesZ + 1);
            int lNbYmaxFacesVertices = (mNbCubesY + 1) * mNbCubesZ;
            int lNbZminFacesVertices = mNbCubesX * (mNbCubesZ + 1);
            int lNbZmaxFacesVertices = (mNbCubesX + 1) * mNbCubesZ;

            // Sizes of the blocks used for cubes along the grid's edges.
            int lNbXminXmaxedgesVertices = mNbCubesX * (mNbCubesZ + 1);
            int lNbXminXmaxedgesVerticesZmax = (mNbCubesX + 1) * mNbCubesZ;
            int lNbYminYmaxedgesVertices = mNbCubesX * (mNbCubesY + 1);
            int lNbYminYmaxedgesVerticesZmax = (mNbCubesX + 1) * mNbCubesY;
            int lNbZminZmaxedgesVertices = mNbCubesX * (mNbCubesY + 1);
            int lNbZminZmaxedgesVerticesYmax = (mNbCubesX + 1) * mNbCubesY;

            // Total table size. With 2 cubes per axis, each interior block holds 18 and each of
            // the twelve other blocks holds 6, giving 54 + 36 + 36 = 126 entries.
            int lSize1 = lNbXFacesVertices + lNbYFacesVertices + lNbZFacesVertices + lNbXminFacesVertices + lNbXmaxFacesVertices + lNbYminFacesVertices
                         + lNbYmaxFacesVertices + lNbZminFacesVertices + lNbZmaxFacesVertices + lNbXminXmaxedgesVertices + lNbXminXmaxedgesVerticesZmax
                         + lNbYminYmaxedgesVertices + lNbYminYmaxedgesVerticesZmax + lNbZminZmaxedgesVertices + lNbZminZmaxedgesVerticesYmax;

            mCenterVertexIdToMeshVertexId = new int[lSize1];

            // Running sums of the block sizes. Every edge id below is one of these plus a position
            // flattened from the cube coordinates.
            int lXFaceVertexOffset = lNbXFacesVertices;
            int lYFaceVertexOffset = lXFaceVertexOffset + lNbYFacesVertices;
            int lZFaceVertexOffset = lYFaceVertexOffset + lNbZFacesVertices;
            int lXminFaceVertexOffset = lZFaceVertexOffset + lNbXminFacesVertices;
            int lXmaxFaceVertexOffset = lXminFaceVertexOffset + lNbXmaxFacesVertices;
            int lYminFaceVertexOffset = lXmaxFaceVertexOffset + lNbYminFacesVertices;
            int lYmaxFaceVertexOffset = lYminFaceVertexOffset + lNbYmaxFacesVertices;
            int lZminFaceVertexOffset = lYmaxFaceVertexOffset + lNbZminFacesVertices;
            int lZmaxFaceVertexOffset = lZminFaceVertexOffset + lNbZmaxFacesVertices;
            int lXminXmaxEdgeVertexOffset = lZmaxFaceVertexOffset + lNbXminXmaxedgesVertices;
            int lXminXmaxZmaxEdgeVertexOffset = lXminXmaxEdgeVertexOffset + lNbXminXmaxedgesVerticesZmax;
            int lYminYmaxEdgeVertexOffset = lXminXmaxZmaxEdgeVertexOffset + lNbYminYmaxedgesVertices;
            int lYminYmaxZmaxEdgeVertexOffset = lYminYmaxEdgeVertexOffset + lNbYminYmaxedgesVerticesZmax;
            int lZminZmaxEdgeVertexOffset = lYminYmaxZmaxEdgeVertexOffset + lNbZminZmaxedgesVertices;

            foreach (KeyValuePair<int, MbMarchingCubesCubeData> lKeyValue in mCubes)
            {
                MbMarchingCubesCubeData lCube = lKeyValue.Value;

                // Cube coordinates along x, y and z.
                int d = lCube.mCubeX;
                int h = lCube.mCubeY;
                int l = lCube.mCubeZ;

                // A cube may lie on several boundaries. Each later boundary branch overwrites ids
                // set by earlier ones, so the order of these branches decides the final ids for
                // corner cubes.
                bool boundaryDXMin = (d == 0);
                bool boundaryDXMax = (d == mNbCubesX - 1);
                bool boundaryDYMin = (h == 0);
                bool boundaryDYMax = (h == mNbCubesY - 1);
                bool boundaryDZMin = (l == 0);
                bool boundaryDZMax = (l == mNbCubesZ - 1);

                // Interior ids: edges 0, 2, 4 and 6 use the first block, edges 1, 3, 5 and 7 start
                // at lYFaceVertexOffset, and edges 8 to 11 start at lXFaceVertexOffset. Example
                // for edge 0 with mNbCubesX = 5, mNbCubesY = 4 and cube (2,1,3): 3*5*5 + 1*5 + 2 =
                // 82.
                lCube.mEdgeIdToCenterVertexId[0] = l * mNbCubesX * (mNbCubesY + 1) + h * mNbCubesX + d;
                lCube.mEdgeIdToCenterVertexId[1] = lYFaceVertexOffset + l * (mNbCubesX + 1) * (mNbCubesY + 1) + h * mNbCubesX + d + 1;
                lCube.mEdgeIdToCenterVertexId[2] = (l + 1) * mNbCubesX * (mNbCubesY + 1) + h * mNbCubesX + d;
                lCube.mEdgeIdToCenterVertexId[3] = lYFaceVertexOffset + l * (mNbCubesX + 1) * (mNbCubesY + 1) + h * mNbCubesX + d;
                lCube.mEdgeIdToCenterVertexId[4] = l * mNbCubesX * (mNbCubesY + 1) + (h + 1) * mNbCubesX + d;
                lCube.mEdgeIdToCenterVertexId[5] = lYFaceVertexOffset + l * (mNbCubesX + 1) * (mNbCubesY + 1) + (h + 1) * mNbCubesX + d + 1;
                lCube.mEdgeIdToCenterVertexId[6] = (l + 1) * mNbCubesX * (mNbCubesY + 1) + (h + 1) * mNbCubesX + d;
                lCube.mEdgeIdToCenterVertexId[7] = lYFaceVertexOffset + l * (mNbCubesX + 1) * (mNbCubesY + 1) + (h + 1) * mNbCubesX + d;
                lCube.mEdgeIdToCenterVertexId[9] = lXFaceVertexOffset + l * (mNbCubesX + 1) * mNbCubesY + h * mNbCubesX + d + 1;
                lCube.mEdgeIdToCenterVertexId[8] = lXFaceVertexOffset + l * (mNbCubesX + 1) * mNbCubesY + h * mNbCubesX + d;
                lCube.mEdgeIdToCenterVertexId[10] = lXFaceVertexOffset + (l + 1) * (mNbCubesX + 1) * mNbCubesY + h * mNbCubesX + d + 1;
                lCube.mEdgeIdToCenterVertexId[11] = lXFaceVertexOffset + (l + 1) * (mNbCubesX + 1) * mNbCubesY + h * mNbCubesX + d;

                //boundaries cubes
                if (boundaryDXMin)
                {
                    // A cube on the low x side takes edges 9 and 10 from the block at
                    // lZFaceVertexOffset, and edges 1 and 5 from the block at
                    // lXminFaceVertexOffset.
                    lCube.mEdgeIdToCenterVertexId[9] = lZFaceVertexOffset + l * mNbCubesY + h;
                    lCube.mEdgeIdToCenterVertexId[10] = lZFaceVertexOffset + (l + 1) * mNbCubesY + h;
                    lCube.mEdgeIdToCenterVertexId[1] = lXminFaceVertexOffset + l * (mNbCubesY + 1) + h;
                    lCube.mEdgeIdToCenterVertexId[5] = lXminFaceVertexOffset + l * (mNbCubesY + 1) + (h + 1);
                }

                if (boundaryDXMax)
                {
                    // A cube on the high x side replaces edges 8, 11, 3 and 7.
                    lCube.mEdgeIdToCenterVertexId[8] = lXmaxFaceVertexOffset + l * mNbCubesY + h;
                    lCube.mEdgeIdToCenterVertexId[11] = lXmaxFaceVertexOffset + (l + 1) * mNbCubesY + h;
                    lCube.mEdgeIdToCenterVertexId[3] = lYminFaceVertexOffset + l * (mNbCubesY + 1) + h;
                    lCube.mEdgeIdToCenterVertexId[7] = lYminFaceVertexOffset + l * (mNbCubesY + 1) + (h + 1);
                }

                if (boundaryDYMin)
                {
                    // A cube on the low y side replaces edges 4, 6, 5 and 7; for a cube on both
                    // the high x and low y sides, edge 7 ends up with this branch's id.
                    lCube.mEdgeIdToCenterVertexId[4] = lYmaxFaceVertexOffset + l * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[6] = lYmaxFaceVertexOffset + (l + 1) * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[5] = lZminFaceVertexOffset + l * (mNbCubesX + 1) + (d + 1);
                    lCube.mEdgeIdToCenterVertexId[7] = lZminFaceVertexOffset + l * (mNbCubesX + 1) + d;
                }

                if (boundaryDYMax)
                {
                    // A cube on the high y side replaces edges 0, 2, 1 and 3.
                    lCube.mEdgeIdToCenterVertexId[0] = lZmaxFaceVertexOffset + l * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[2] = lZmaxFaceVertexOffset + (l + 1) * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[1] = lXminXmaxEdgeVertexOffset + l * (mNbCubesX + 1) + (d + 1);
                    lCube.mEdgeIdToCenterVertexId[3] = lXminXmaxEdgeVertexOffset + l * (mNbCubesX + 1) + d;
                }

                if (boundaryDZMin)
                {
                    // A cube on the low z side replaces edges 2, 6, 10 and 11.
                    lCube.mEdgeIdToCenterVertexId[2] = lXminXmaxZmaxEdgeVertexOffset + h * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[6] = lXminXmaxZmaxEdgeVertexOffset + (h + 1) * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[10] = lYminYmaxEdgeVertexOffset + h * (mNbCubesX + 1) + (d + 1);
                    lCube.mEdgeIdToCenterVertexId[11] = lYminYmaxEdgeVertexOffset + h * (mNbCubesX + 1) + d;
                }

                if (boundaryDZMax)
                {
                    // This branch runs last, so for a cube on the high z side its ids for edges 0,
                    // 4, 8 and 9 are final whatever the earlier branches wrote.
                    lCube.mEdgeIdToCenterVertexId[0] = lYminYmaxZmaxEdgeVertexOffset + h * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[4] = lYminYmaxZmaxEdgeVertexOffset + (h + 1) * mNbCubesX + d;
                    lCube.mEdgeIdToCenterVertexId[8] = lZminZmaxEdgeVertexOffset + h * (mNbCubesX + 1) + d;
                    lCube.mEdgeIdToCenterVertexId[9] = lZminZmaxEdgeVertexOffset + h * (mNbCubesX + 1) + (d + 1);
                }
            }
        }

        /// <summary>
        /// Builds the sparse cube set. Every voxel is registered as each of the eight corners of
        /// eight cubes, creating cubes on first use, and corners lying in static regions are then
        /// reflagged.
        /// </summary>
        protected void precomputeCubesIndices()
        {
            mCubes = new Dictionary<int, MbMarchingCubesCubeData>();

            // One more cube than voxels along each axis.
            mNbCubesX = mVoxels.mWidth + 1;
            mNbCubesY = mVoxels.mHeight + 1;
            mNbCubesZ = mVoxels.mDepth + 1;

            //creating all cubes and linking voxels and cube corners
            foreach (KeyValuePair<int, MbVoxelAttributes> lKeyValue in mVoxels.mData)
            {
                MbVoxelAttributes lAttribs = lKeyValue.Value;

                for (int v = 0; v < 8; ++v)
                {
                    // Finds the cube whose corner v is this voxel: the voxel coordinate plus 1,
                    // minus the corner's offset from MbMarchingCubesConstants.cVertexOffset. The
                    // +1 is undone by the -1 in the static-region pass below.
                    int lCubeX = lAttribs.mVoxelX + 1 - MbMarchingCubesConstants.cVertexOffset[v, 0];
                    int lCubeY = lAttribs.mVoxelY + 1 - MbMarchingCubesConstants.cVertexOffset[v, 1];
                    int lCubeZ = lAttribs.mVoxelZ + 1 - MbMarchingCubesConstants.cVertexOffset[v, 2];

                    // Flattened key; example: mNbCubesX = 5, mNbCubesY = 4 and cube (2,3,1) give
                    // 1*20 + 3*5 + 2 = 37.
                    int lCubeIndex = lCubeZ * mNbCubesX * mNbCubesY + lCubeY * mNbCubesX + lCubeX;

                    MbMarchingCubesCubeData lCube;
                    // A cube is reached from up to eight voxels, so it is created only on the
                    // first visit and looked up afterwards.
                    if (!mCubes.ContainsKey(lCubeIndex))
                    {
                        // The UV side is chosen once, when the cube is created. A cube in the
                        // first or last z layer uses XY; otherwise a cube on an x or y border uses
                        // XZ; any other cube keeps the selection-dependent mode. The z test comes
                        // first, so a cube on both a z and an x border gets XY.
                        MbVoxelsToMeshVerticesUVSide lSide = MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_DEPENDS_ON_SELECTED;
                        if (lCubeZ == 0 || lCubeZ == mNbCubesZ - 1)
                        {
                            lSide = MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY;
                        }
                        else if (lCubeX == 0 || lCubeX == mNbCubesX - 1 || lCubeY == 0 || lCubeY == mNbCubesY - 1)
                        {
                            lSide = MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ;
                        }

                        lCube = new MbMarchingCubesCubeData(lCubeX, lCubeY, lCubeZ, lSide);
                        mCubes.Add(lCubeIndex, lCube);
                    }
                    else
                    {
                        lCube = mCubes[lCubeIndex];
                    }

                    // calcCaseIndex reads mRefVoxelsAttribs for every corner not flagged
                    // completely outside, so a corner flagged as existing must also carry its
                    // voxel reference.
                    lCube.mVoxelsFlags[v] = C_CUBE_VOXEL_EXISTS;
                    lCube.mRefVoxelsAttribs[v] = lKeyValue.Value;
                }
            }

            //updating flags for cube corners belonging to a static region as they can be outside the grid...
            foreach (KeyValuePair<int, MbMarchingCubesCubeData> lKeyValue in mCubes)
            {
                // Only cubes already created from voxels are checked, so a static region affects
                // only cubes that touch some voxel of mData. The static flag overrides the
                // existing-voxel flag.
                MbMarchingCubesCubeData lCube = lKeyValue.Value;

                for (int j = 0; j < mVoxels.mStaticRegions.Count; ++j)
                {
                    MbStaticVoxelsRegion lRegion = mVoxels.mStaticRegions[j];

                    for (int i = 0; i < 8; ++i)
                    {
                        // Inverse of the mapping above: the cube coordinate minus 1, plus the
                        // corner offset, gives the voxel coordinate, which may lie outside the
                        // grid.
                        int lX = lCube.mCubeX - 1 + MbMarchingCubesConstants.cVertexOffset[i, 0];
                        int lY = lCube.mCubeY - 1 + MbMarchingCubesConstants.cVertexOffset[i, 1];
                        int lZ = lCube.mCubeZ - 1 + MbMarchingCubesConstants.cVertexOffset[i, 2];

                        if (lRegion.testVoxelBelongsToRegion(lX, lY, lZ))
                        {
                            lCube.mVoxelsFlags[i] = C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allows to set relative vertex ids that define triangle winding order.
        /// </summary>
        /// <param name="pV0">id for the index in points array that will be used as triangles vertices first id</param>
        /// <param name="pV1">id for the index in points array that will be used as triangles vertices second id</param>
        /// <param name="pV2">id for the index in points array that will be used as triangles vertices third id</param>
        public static void SetWindingOrder(int pV0, int pV1, int pV2)
        {
            // Replaces the shared array instead of editing it, which changes the order for every
            // instance.
            mWindingOrder = new int[] { pV0, pV1, pV2 };
        }

        /// <summary>
        /// Removes useless vertices from the mVerticesArray/Length arrays
        /// </summary>
        public void removeDeprecatedVertices()
        {
            // Vertex 0 is never collected because the scan starts at 1. Ids are added in ascending
            // order, which the compaction loop below relies on.
            List<int> lFreeVerticesId = new List<int>();

            int i;

            for (i = 1; i < mVerticesArrayLength; ++i)
            {
                if (mVerticesNbConnectedTriangles[i] == 0)
                {
                    lFreeVerticesId.Add(i);
                }
            }

            // Old-to-new index map; entries for deleted vertices stay C_EDGE_VERTEX_NOT_CREATED.
            List<int> lNextIds = new List<int>();
            for (i = 0; i < mVerticesArrayLength; ++i)
            {
                lNextIds.Add(C_EDGE_VERTEX_NOT_CREATED);
            }

            // Compacts the buffers in place. j is the destination and j + lFreeId the source,
            // where lFreeId counts the deleted ids passed so far. Example: 6 vertices with 2 and 4
            // free give a length of 4 and sources 0, 1, 3 and 5, so lNextIds maps 0 to 0, 1 to 1,
            // 3 to 2 and 5 to 3.
            mVerticesArrayLength -= lFreeVerticesId.Count;
            int lFreeId = 0;
            for (int j = 0; j < mVerticesArrayLength; ++j)
            {
                while (lFreeId < lFreeVerticesId.Count && j + lFreeId == lFreeVerticesId[lFreeId])
                {
                    lFreeId++;
                }

                mVerticesArray[j] = mVerticesArray[j + lFreeId];
                mUVsArray[j] = mUVsArray[j + lFreeId];
                mColorsArray[j] = mColorsArray[j + lFreeId];
                mVerticesNbConnectedTriangles[j] = mVerticesNbConnectedTriangles[j + lFreeId];

                lNextIds[j + lFreeId] = j;
            }

            // Remaps live triangle indices. A triangle still pointing at a zero-count vertex would
            // get -1 here, so the connection counts must be exact.
            for (int j = 0; j < mTrianglesArrayLength; ++j)
            {
                mTrianglesArray[j] = lNextIds[mTrianglesArray[j]];
            }

            // Edge entries that pointed at a deleted vertex become C_EDGE_VERTEX_NOT_CREATED
            // through lNextIds, so a later march creates a fresh vertex for that edge.
            for (int j = 0; j < mCenterVertexIdToMeshVertexId.Length; ++j)
            {
                if (mCenterVertexIdToMeshVertexId[j] != C_EDGE_VERTEX_NOT_CREATED)
                {
                    mCenterVertexIdToMeshVertexId[j] = lNextIds[mCenterVertexIdToMeshVertexId[j]];
                }
            }
        }

        /// <summary>
        /// Modifies the mVerticesArray/Length and mTrianglesArray/Length arrays content to update the mesh triangles from all cubes. Calls #marchCube() to update triangles from each cube and deletes the deprecated ones afterwards.
        /// </summary>
        public void updateInternalStatesFromVoxels()
        {
            // The removal queue only covers the current update.
            mTrianglesToRemove.Clear();

            foreach (KeyValuePair<int, MbMarchingCubesCubeData> lKeyValue in mCubes)
            {
                // Each cube's triangle list is cleared only after its own march, so marchCube can
                // still read the triangles the cube owned before; all lists are rebuilt from
                // mTrianglesCube at the end.
                marchCube(lKeyValue.Value);
                lKeyValue.Value.mContainedTrianglesId.Clear();
            }

            // Same in-place compaction as removeDeprecatedVertices, applied to triangle triples.
            // Example: 5 triangles with 1 and 3 removed leave 9 indices, and triangles 0, 2 and 4
            // move to slots 0, 1 and 2.
            mTrianglesArrayLength -= mTrianglesToRemove.Count * 3;
            int lFreeId = 0;
            int lNbTriangles = mTrianglesArrayLength / 3;
            for (int j = 0; j < lNbTriangles; ++j)
            {
                while (lFreeId < mTrianglesToRemove.Count && j + lFreeId == mTrianglesToRemove[lFreeId])
                {
                    lFreeId++;
                }

                mTrianglesArray[j * 3] = mTrianglesArray[(j + lFreeId) * 3];
                mTrianglesArray[j * 3 + 1] = mTrianglesArray[(j + lFreeId) * 3 + 1];
                mTrianglesArray[j * 3 + 2] = mTrianglesArray[(j + lFreeId) * 3 + 2];
            }

            // The freed tail slots are zeroed so they turn into degenerate triangles. Owner
            // entries are removed from the highest index down so that earlier positions in
            // mTrianglesCube stay valid during the loop.
            for (int j = mTrianglesToRemove.Count - 1; j >= 0; --j)
            {
                int lXid = mTrianglesToRemove[j];
                mTrianglesArray[mTrianglesArrayLength + j * 3] = 0;
                mTrianglesArray[mTrianglesArrayLength + j * 3 + 1] = 0;
                mTrianglesArray[mTrianglesArrayLength + j * 3 + 2] = 0;
                mTrianglesCube.RemoveAt(lXid);
            }

            // Triangle j is added to its owner's list; -1 owners (static regions) belong to no
            // cube. Any other value must be an mCubes key, or the indexer throws.
            for (int j = 0; j < mTrianglesCube.Count; ++j)
            {
                if (mTrianglesCube[j] != -1)
                {
                    mCubes[mTrianglesCube[j]].mContainedTrianglesId.Add(j);
                }
            }
        }

        /// <summary>
        /// Updates the Unity Mesh from the internal states (#updateInternalStatesFromVoxels()) and recalculates its normals.
        /// </summary>
        public Mesh updateMeshFromInternalStates(Mesh pMesh)
        {
            // Clearing first drops the old triangles, so the new vertex array is not checked
            // against stale indices.
            pMesh.Clear();

            // The full fixed-size arrays are assigned, not just their used lengths. Unused
            // triangle slots are zeros, which makes them degenerate triangles.
            pMesh.vertices = mVerticesArray;
            pMesh.uv = mUVsArray;
            pMesh.colors32 = mColorsArray;
            pMesh.triangles = mTrianglesArray;

            // Normals come from the triangles just assigned, so this call has to follow the
            // triangle assignment.
            pMesh.RecalculateNormals();

            mIsFirstUpdate = false;

            return pMesh;
        }

        /// <summary>
        /// Updates bounds size of mMesh only given the min/max vertex coordinates.
        /// </summary>
        public void updateMeshLocalBounds(Mesh pMesh)
        {
            // The bounds cover only vertices referenced by live triangle indices, so unused or
            // deleted buffer slots do not widen them. With no triangles, these starting extremes
            // are passed to SetMinMax unchanged.
            Vector3 lMinBound = new Vector3(Single.MaxValue, Single.MaxValue, Single.MaxValue);
            Vector3 lMaxBound = new Vector3(Single.MinValue, Single.MinValue, Single.MinValue);

            for (int i = 0; i < mTrianglesArrayLength; ++i)
            {
                lMinBound = Vector3.Min(lMinBound, mVerticesArray[mTrianglesArray[i]]);
                lMaxBound = Vector3.Max(lMaxBound, mVerticesArray[mTrianglesArray[i]]);
            }

            Bounds lNewBounds = new Bounds();
            lNewBounds.SetMinMax(lMinBound, lMaxBound);

            pMesh.bounds = lNewBounds;
        }

        /// <summary>
        /// Directly updates the mesh.
        /// </summary>
        public override Mesh updateMesh(Mesh pMesh)
        {
            // Runs the march and the buffer copy only; it does not call removeDeprecatedVertices
            // or updateMeshLocalBounds.
            updateInternalStatesFromVoxels();
            updateMeshFromInternalStates(pMesh);
            return pMesh;
        }

        protected int calcCaseIndex(MbMarchingCubesCubeData pCube)
        {
            // Standard marching-cubes case index: bit i is set when corner i is solid, meaning
            // either a static-region corner or a voxel whose mState is true. Corners flagged
            // completely outside count as empty. Example: solid corners 0 and 3 give 1 + 8 = 9,
            // and results range from 0 to 255.
            int r = 0;
            for (int i = 0; i < 8; ++i)
            {
                if (pCube.mVoxelsFlags[i] != C_CUBE_VOXEL_COMPLETELY_OUSIDE_GRID)
                {
                    if (pCube.mVoxelsFlags[i] == C_CUBE_VOXEL_INSIDE_GRID_BUT_STATIC_REGION || pCube.mRefVoxelsAttribs[i].mState)
                    {
                        r |= (1 << i);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Abstract triangles computation method, called for each cube.
        /// mTrianglesArray, mTrianglesArrayLength: contains the triangles' vertices ids.
        /// Also updates mVerticesArray, mVerticesArrayLength.
        /// </summary>
        protected abstract void marchCube(MbMarchingCubesCubeData pCube);
    }
}
