/*
 * Describes a box of voxel indices by a start and a size per axis, built directly or from
 * object-space or fractional coordinates, and tests whether a voxel lies inside it.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbStaticVoxelsRegion
    {
        #region ATTRIBUTES
        public int[] mStartInVoxels;
        public int[] mSizeInVoxels;
        #endregion

        #region METHODS
        public MbStaticVoxelsRegion(int[] pStartInVoxels, int[] pSizeInVoxels)
        {
            // Both arrays are kept by reference, so later changes the caller makes to them also
            // change the region.
            mStartInVoxels = pStartInVoxels;
            mSizeInVoxels = pSizeInVoxels;
        }

        /// <summary>
        /// Object coordinates are centred on the origin, so each start is shifted by half the
        /// object size, normalised to 0..1 and scaled by the voxel count before flooring; e.g. size
        /// 10, width 20, start -5 gives 0 and start 0 gives 10. The size scales by count minus one
        /// instead.
        /// </summary>
        public static MbStaticVoxelsRegion FromLocalObjectCoords(Vector3 pStartInObject, Vector3 pSizeInObject, Vector3 pVoxelizedObjectSize, int pWidth, int pHeight, int pDepth)
        {
            int[] startVox = new int[3] { Mathf.FloorToInt(((pStartInObject.x + (pVoxelizedObjectSize.x / 2)) / pVoxelizedObjectSize.x) * pWidth),
                                          Mathf.FloorToInt(((pStartInObject.y + (pVoxelizedObjectSize.y / 2)) / pVoxelizedObjectSize.y) * pHeight),
                                          Mathf.FloorToInt(((pStartInObject.z + (pVoxelizedObjectSize.z / 2)) / pVoxelizedObjectSize.z) * pDepth)};

            int[] sizeVox = new int[3] { Mathf.FloorToInt((pSizeInObject.x / pVoxelizedObjectSize.x) * (pWidth - 1)),
                                         Mathf.FloorToInt((pSizeInObject.y / pVoxelizedObjectSize.y) * (pHeight - 1)),
                                         Mathf.FloorToInt((pSizeInObject.z / pVoxelizedObjectSize.z) * (pDepth - 1)) };

            return new MbStaticVoxelsRegion(startVox, sizeVox);
        }

        public static MbStaticVoxelsRegion FromPercentageCoords(Vector3 pStartPercent, Vector3 pSizePercent, int pWidth, int pHeight, int pDepth)
        {
            int[] startVox = new int[3]{ Mathf.FloorToInt(pStartPercent.x * (pWidth - 1)),
                                          Mathf.FloorToInt(pStartPercent.y * (pHeight - 1)),
                                          Mathf.FloorToInt(pStartPercent.z * (pDepth - 1))};

            // Size is the floored end index minus the start, both on the count-minus-one scale;
            // e.g. width 11, start 0.25, size 0.5 gives start 2, end 7 and size 5.
            int[] sizeVox = new int[3] { Mathf.FloorToInt((pStartPercent.x + pSizePercent.x) * (pWidth - 1)) - startVox[0],
                                         Mathf.FloorToInt((pStartPercent.y + pSizePercent.y) * (pHeight - 1)) - startVox[1],
                                         Mathf.FloorToInt((pStartPercent.z + pSizePercent.z) * (pDepth - 1)) - startVox[2] };

            return new MbStaticVoxelsRegion(startVox, sizeVox);
        }

        /// <summary>
        /// Tests if a voxel is inside the region
        /// </summary>
        public bool testVoxelBelongsToRegion(int pVoxelX, int pVoxelY, int pVoxelZ)
        {
            // Both bounds are inclusive, so a region covers size+1 voxels per axis (start 2, size
            // 5 covers 2 to 7), and a negative size matches nothing.
            return ((pVoxelX - mStartInVoxels[0] >= 0) && ((pVoxelX - mStartInVoxels[0]) <= mSizeInVoxels[0]))
                   &&
                   ((pVoxelY - mStartInVoxels[1] >= 0) && ((pVoxelY - mStartInVoxels[1]) <= mSizeInVoxels[1]))
                   &&
                   ((pVoxelZ - mStartInVoxels[2] >= 0) && ((pVoxelZ - mStartInVoxels[2]) <= mSizeInVoxels[2]));
        }
        #endregion
    }
}
