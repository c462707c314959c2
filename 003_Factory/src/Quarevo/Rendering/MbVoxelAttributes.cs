/*
 * Holds the per-voxel state the mesh converter reads: grid position, on/off state, distance to
 * surface, border flag and sculpt data.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbVoxelAttributes
    {
        #region ATTRIBUTES
        public int mVoxelX;
        public int mVoxelY;
        public int mVoxelZ;
        public bool mState;
        public Vector3 mDistToSurface;
        public bool mIsOnBorder;
        public bool mSculptedOnBuild;
        public Vector3 mSculptOffset;
        #endregion

        #region METHODS
        public MbVoxelAttributes(int pVoxelX, int pVoxelY, int pVoxelZ, bool pState)
        {
            mVoxelX = pVoxelX;
            mVoxelY = pVoxelY;
            mVoxelZ = pVoxelZ;
            mState = pState;
            // Active voxels start at distance one and inactive voxels at zero; the marching-cubes
            // converter reads the x component as an edge interpolation ratio.
            mDistToSurface = (pState) ? Vector3.one : Vector3.zero;
            mIsOnBorder = false;
            mSculptedOnBuild = false;
            mSculptOffset = Vector3.zero;
        }

        public MbVoxelAttributes(MbVoxelAttributes pOther)
        {
            // Copies every field; Vector3 is a struct, so the copy's vectors do not change with
            // the source.
            mVoxelX = pOther.mVoxelX;
            mVoxelY = pOther.mVoxelY;
            mVoxelZ = pOther.mVoxelZ;
            mState = pOther.mState;
            mDistToSurface = pOther.mDistToSurface;
            mIsOnBorder = pOther.mIsOnBorder;
            mSculptedOnBuild = pOther.mSculptedOnBuild;
            mSculptOffset = pOther.mSculptOffset;
        }
        #endregion
    }
}
