/*
 * Lets a cylindrical tool carve a voxelized object and records the cut as a 2D trajectory over the
 * object's x-z footprint. update is meant to run once per frame. It digs with dig, which tests
 * border voxels against getDistToCylinderBorder, and steps a not-started, started, finished state
 * machine. Depending on the update mode, it rebuilds the mesh through the converter at cut start,
 * every update period, or at cut end. A queue of ideal cuts can be drawn onto the object's
 * texture, and hardness is read from a texture under the latest trajectory sample.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quarevo.Rendering;
using Quarevo.Generic;
using Quarevo.Gameplay;
using Quarevo.Breakables;
using Music.MegaFiers;
namespace Quarevo.Rendering
{
    /// <summary>
    /// Builds and owns the voxel object and shares it with the converter passed in. Cut state lives
    /// in the fields below and changes through update, finishCut and acknowledgeCutFinished.
    /// </summary>
    public class MbCuttableVoxelizedObject
    {
        /// <summary>
        /// Pixel copy that ideal cuts are drawn into before being written back to the renderer's
        /// main texture.
        /// </summary>
        protected Color32[] mColorPixels;
        protected Color32 mIdealCutColor = new Color32(255, 125, 125, 255);

        protected MbVoxelizedObject mVoxelizedObject;

        protected MbMarchingCubesVoxelsConverter mVoxelsConverter;

        /// <summary>
        /// Cut samples in normalized footprint space: object x and z mapped to 0..1 across the
        /// object's size.
        /// </summary>
        protected List<Vector2> mCutTrajectory;
        protected ECutState mCutStatus;
        protected bool mCutFinished;
        protected bool mIsBeingCutFromReverseDirection;
        protected List<MbCutTrajectory> mIdealCuts;

        protected List<int> mModifiedVoxels;

        /// <summary>
        /// Frames between mesh rebuilds while a cut runs; mNbFramesSinceLastUpdate cycles back to 0
        /// when it reaches this.
        /// </summary>
        protected int mUpdatePeriod;
        protected int mNbFramesSinceLastUpdate;
        /// <summary>
        /// Set once dig has emptied voxels since the last rebuild, so changes made between period
        /// ticks are not lost.
        /// </summary>
        private bool mMeshUpdatePending;

        protected MbSubVoxelDiggingAxis mSubVoxelDiggingAxis;

        protected MbCuttableVoxelizedObjectUpdateMode mUpdateMode;
        /// <summary>
        /// Order matters here: the converter gets the voxels through setVoxels before
        /// updateGameObject builds the object, and the renderer's main texture is read only after
        /// that. The main texture must be a Texture2D, since the cast result is used directly.
        /// </summary>
        public MbCuttableVoxelizedObject(string pName, int pWidth, int pHeight, int pDepth, Vector3 pSize, Color32 pMeshBaseColor, Texture2D pColorTexture, Texture2D pHardnessTexture,
            MbMarchingCubesVoxelsConverter pVoxelsConverter, int pUpdatePeriod, List<MbStaticVoxelsRegion> pStaticRegions,
            MbSubVoxelDiggingAxis pSubVoxelDiggingAxis, MbCuttableVoxelizedObjectUpdateMode pUpdateMode)
        {

            mVoxelizedObject = new MbVoxelizedObject(pName, pWidth, pHeight, pDepth, pSize, pMeshBaseColor, pColorTexture, pHardnessTexture, true, pStaticRegions);

            mVoxelsConverter = pVoxelsConverter;
            pVoxelsConverter.setVoxels(mVoxelizedObject);
            mVoxelsConverter.updateGameObject();

            mCutFinished = false;
            mIsBeingCutFromReverseDirection = false;

            mCutTrajectory = new List<Vector2>();
            mIdealCuts = new List<MbCutTrajectory>();
            mColorPixels = (mVoxelizedObject.mObject.GetComponent<Renderer>().material.mainTexture as Texture2D).GetPixels32();
            mModifiedVoxels = new List<int>();

            mUpdatePeriod = pUpdatePeriod;

            mSubVoxelDiggingAxis = pSubVoxelDiggingAxis;

            mUpdateMode = pUpdateMode;
        }
        /// <summary>
        /// Signed distance to a cylinder whose axis is the tool's local y, negative inside. Within
        /// the height band it returns the radial distance; beyond the band but within the radius,
        /// the height distance; otherwise the distance to the rim. With radius 1 and height 2,
        /// point (0.5, 0.2, 0) gives -0.5, and point (2, 3, 0) gives sqrt(1 + 4) ≈ 2.24.
        /// </summary>
        protected float getDistToCylinderBorder(Vector3 pPointInToolCoords, float pCylHeight, float pCylRadius)
        {

            float lCylRadiusDist = Vector2.Distance(Vector2.zero, new Vector2(pPointInToolCoords.x, pPointInToolCoords.z)) - pCylRadius;

            float lCylHeighDist = Mathf.Abs(pPointInToolCoords.y) - pCylHeight / 2f;
            if (lCylHeighDist < 0f)
            {
                return lCylRadiusDist;
            }
            else if (lCylRadiusDist < 0f)
            {
                return lCylHeighDist;
            }
            return Mathf.Sqrt(lCylRadiusDist * lCylRadiusDist + lCylHeighDist * lCylHeighDist);
        }
        protected bool testPositionIsInsideVerticalCylinder(Vector3 pPointInToolCoords, float pCylHeight, float pCylRadius)
        {
            // A point on the surface counts as inside, because the test is below Epsilon rather
            // than below zero.
            return getDistToCylinderBorder(pPointInToolCoords, pCylHeight, pCylRadius) < Mathf.Epsilon;
        }

        /// <summary>
        /// Tests filled border voxels against the cylinder. Voxels inside are emptied, and voxels
        /// just outside get their surface distance reduced on the chosen digging axis. Returns true
        /// only if some voxel was emptied; sub-voxel changes alone return false.
        /// </summary>
        protected bool dig(Vector3 pCylinderCenterInScene, float pCylinderHeight, float pCylinderRadius, Quaternion pCylinderRotation)
        {

            //Calc X Y Z axis in cylinder space
            Vector3 lMeshXAxis = mVoxelizedObject.mObject.transform.TransformDirection(Vector3.right) * mVoxelizedObject.mVoxelSize.x;
            Vector3 lMeshYAxis = mVoxelizedObject.mObject.transform.TransformDirection(Vector3.up) * mVoxelizedObject.mVoxelSize.y;
            Vector3 lMeshZAxis = mVoxelizedObject.mObject.transform.TransformDirection(Vector3.forward) * mVoxelizedObject.mVoxelSize.z;

            // One-voxel grid steps in world units, rotated into the cylinder's frame so that voxel
            // positions can be built there from multiples of them.
            lMeshXAxis = Quaternion.Inverse(pCylinderRotation) * lMeshXAxis;
            lMeshYAxis = Quaternion.Inverse(pCylinderRotation) * lMeshYAxis;
            lMeshZAxis = Quaternion.Inverse(pCylinderRotation) * lMeshZAxis;

            //mesh origin in cylinder space
            Vector3 lMeshOrigin = mVoxelizedObject.mObject.transform.TransformPoint(-mVoxelizedObject.mSize / 2f);

            // The object's minimum corner relative to the cylinder centre, in the cylinder's
            // frame; voxel (vx, vy, vz) lies at this point plus vx, vy and vz grid steps.
            Vector3 lMeshOriginInToolCoords =
              Quaternion.Inverse(pCylinderRotation) * (lMeshOrigin - pCylinderCenterInScene);

            Vector3 lPosInToolCoords;

            bool lHaveCreatedVoxels = false;
            //for each voxel, test whether it should be destroyed or not
            foreach (int[] lVoxelIdPos in mVoxelizedObject.mOnBorderVoxelsId)
            {
                // Only voxels in the border list are tested; entry 3 of each record is the voxel
                // id.
                MbVoxelAttributes lVoxel = mVoxelizedObject.getVoxel(lVoxelIdPos[3]);
                if (lVoxel.mState)
                {
                    lPosInToolCoords = lMeshOriginInToolCoords + lVoxel.mVoxelX * lMeshXAxis + lVoxel.mVoxelY * lMeshYAxis + lVoxel.mVoxelZ * lMeshZAxis;
                    float lDistToCutBorder = getDistToCylinderBorder(lPosInToolCoords, pCylinderHeight, pCylinderRadius);

                    if (lDistToCutBorder < Mathf.Epsilon)
                    {
                        // An emptied voxel also loses its border flag and sub-voxel data, so no
                        // stale distance or sculpt offset remains on it.
                        lVoxel.mState = false;
                        lVoxel.mIsOnBorder = false;
                        lVoxel.mDistToSurface = Vector3.zero;
                        lVoxel.mSculptOffset = Vector3.zero;
                        lHaveCreatedVoxels = true;
                    }
                    else
                    {
                        // The cut distance is in world units and mDistToSurface in voxel units,
                        // hence the conversions. Example: voxel size 0.1, stored 1, cut 0.04 away;
                        // since 0.04 < 0.1, the new value is 0.4. Min keeps the distance from
                        // growing, and the sculpt offset follows it.
                        if (mSubVoxelDiggingAxis == MbSubVoxelDiggingAxis.SVDA_X
                          && lDistToCutBorder < (lVoxel.mDistToSurface.x * mVoxelizedObject.mVoxelSize.x))
                        {
                            float lNewVoxelDist = lDistToCutBorder / mVoxelizedObject.mVoxelSize.x;
                            lVoxel.mDistToSurface.x = Mathf.Min(lNewVoxelDist, lVoxel.mDistToSurface.x);
                            lVoxel.mSculptOffset.x = lVoxel.mDistToSurface.x;
                        }
                        if (mSubVoxelDiggingAxis == MbSubVoxelDiggingAxis.SVDA_Y
                          && lDistToCutBorder < (lVoxel.mDistToSurface.y * mVoxelizedObject.mVoxelSize.y))
                        {
                            float lNewVoxelDist = lDistToCutBorder / mVoxelizedObject.mVoxelSize.y;
                            lVoxel.mDistToSurface.y = Mathf.Min(lNewVoxelDist, lVoxel.mDistToSurface.y);
                            lVoxel.mSculptOffset.y = lVoxel.mDistToSurface.y;
                        }
                        if (mSubVoxelDiggingAxis == MbSubVoxelDiggingAxis.SVDA_Z
                          && lDistToCutBorder < (lVoxel.mDistToSurface.z * mVoxelizedObject.mVoxelSize.z))
                        {
                            float lNewVoxelDist = lDistToCutBorder / mVoxelizedObject.mVoxelSize.z;
                            lVoxel.mDistToSurface.z = Mathf.Min(lNewVoxelDist, lVoxel.mDistToSurface.z);
                            lVoxel.mSculptOffset.z = lVoxel.mDistToSurface.z;
                        }
                        // The XYZ mode takes the same path as the X mode, adjusting the x
                        // component.
                        if (mSubVoxelDiggingAxis == MbSubVoxelDiggingAxis.SVDA_XYZ
                          && lDistToCutBorder < (lVoxel.mDistToSurface.x * mVoxelizedObject.mVoxelSize.x))
                        {
                            float lNewVoxelDist = lDistToCutBorder / mVoxelizedObject.mVoxelSize.x;
                            lVoxel.mDistToSurface.x = Mathf.Min(lNewVoxelDist, lVoxel.mDistToSurface.x);
                            lVoxel.mSculptOffset.x = lVoxel.mDistToSurface.x;
                        }
                    }
                }
            }
            // Emptied voxels expose their neighbours, so border flags are recomputed before the
            // next dig walks the border list.
            mVoxelizedObject.refreshOnBorderFlagsFull();
            return lHaveCreatedVoxels;
        }

        /// <summary>
        /// Call once per frame with the tool pose. Returns true only on the call that completes a
        /// cut, which is the call after the tool leaves the footprint.
        /// </summary>
        public bool update(Vector3 pCutCylinderPosition, float pCutCylinderHeight, float pCutCylinderRadius,
          Quaternion pCutCylinderRotation)
        {
            bool _returnValue = false;
            // The sample point lies on the cylinder's rim, one radius back along the tool's local
            // z.
            Vector3 lCutCylinderFront = pCutCylinderPosition + pCutCylinderRotation * new Vector3(0, 0, -pCutCylinderRadius);
            Vector3 lCutCylinderFrontInMeshCoords = mVoxelizedObject.mObject.transform.InverseTransformPoint(lCutCylinderFront);


            //1) Test weither cut cylinder is on this shape
            bool lIsInFootprint = mVoxelizedObject.mObject.GetComponent<MeshFilter>().mesh.bounds.Contains(lCutCylinderFrontInMeshCoords);


            //2) Compute cut position in voxels space for sculpt effect
            Vector2 lCutPosInVoxelsSpace = new Vector2(
              (lCutCylinderFrontInMeshCoords.x / mVoxelizedObject.mSize.x) + 0.5f,
              (lCutCylinderFrontInMeshCoords.z / mVoxelizedObject.mSize.z) + 0.5f);

            //3) Depending on cut state, do the cut or initiate the cut
            if (mCutStatus == ECutState.ECT_NOT_STARTED)
            {

                // Digging runs even before the tool reaches the footprint, so voxels it touches
                // are removed from the first frame.
                dig(pCutCylinderPosition,
                  pCutCylinderHeight, pCutCylinderRadius, pCutCylinderRotation);

                if (lIsInFootprint)
                {

                    mCutTrajectory.Add(lCutPosInVoxelsSpace);

                    mCutStatus = ECutState.ECT_STARTED;

                    // At every rebuild in this class, the three converter calls run in this order.
                    if (mUpdateMode == MbCuttableVoxelizedObjectUpdateMode.CVOUM_AT_CUT_START
                      || mUpdateMode == MbCuttableVoxelizedObjectUpdateMode.CVOUM_DURING_CUT)
                    {

                        mVoxelsConverter.updateInternalStatesFromVoxels();
                        mVoxelsConverter.updateMeshFromInternalStates(mVoxelsConverter.mVoxels.mObject.GetComponent<MeshFilter>().mesh);
                        mVoxelsConverter.removeDeprecatedVertices();
                    }
                    // Counters restart, so the first periodic rebuild comes a full period after
                    // the start.
                    mNbFramesSinceLastUpdate = 0;
                    mMeshUpdatePending = false;
                }
                else //refresh start cut position
                {
                    // Before a cut starts, the trajectory holds one start sample that follows the
                    // tool. After finishCut it already holds one sample, which is overwritten
                    // here.
                    if (mCutTrajectory.Count == 0)
                    {
                        mCutTrajectory.Add(lCutPosInVoxelsSpace);
                    }
                    else
                    {
                        mCutTrajectory[0] = lCutPosInVoxelsSpace;
                    }
                }
            }
            else if (mCutStatus == ECutState.ECT_STARTED)
            {

                // The counter wraps to 0 at the period; with period 3 it runs 1, 2, 0, so a
                // rebuild can come every third frame. Period 1 ticks every frame.
                mNbFramesSinceLastUpdate++;
                if (mNbFramesSinceLastUpdate == mUpdatePeriod)
                {
                    mNbFramesSinceLastUpdate = 0;
                }

                bool lShouldUpdateMesh = dig(pCutCylinderPosition, pCutCylinderHeight,
                  pCutCylinderRadius, pCutCylinderRotation);
                // Combined with OR, so voxels emptied between ticks still trigger the next
                // rebuild.
                mMeshUpdatePending |= lShouldUpdateMesh;

                if (mMeshUpdatePending && mNbFramesSinceLastUpdate == 0)
                {
                    if (mUpdateMode == MbCuttableVoxelizedObjectUpdateMode.CVOUM_DURING_CUT)
                    {
                        mMeshUpdatePending = false;

                        mVoxelsConverter.updateInternalStatesFromVoxels();
                        mVoxelsConverter.updateMeshFromInternalStates(mVoxelsConverter.mVoxels.mObject.GetComponent<MeshFilter>().mesh);
                        mVoxelsConverter.removeDeprecatedVertices();
                    }
                }

                if (lIsInFootprint)
                {
                    mCutTrajectory.Add(lCutPosInVoxelsSpace);
                }
                else
                {
                    //Add last point if it is not too close to previous one
                    if (Vector2.Distance(lCutPosInVoxelsSpace, mCutTrajectory[mCutTrajectory.Count - 1]) > 0.0001f)
                    {
                        mCutTrajectory.Add(lCutPosInVoxelsSpace);
                    }
                    // Leaving the footprint ends the cut. A final rebuild runs in cut-end mode, or
                    // in during-cut mode when changes are pending.
                    mCutStatus = ECutState.ECT_FINISHED;

                    if (mUpdateMode == MbCuttableVoxelizedObjectUpdateMode.CVOUM_AT_CUT_END
                      || (mUpdateMode == MbCuttableVoxelizedObjectUpdateMode.CVOUM_DURING_CUT && mMeshUpdatePending))
                    {
                        mMeshUpdatePending = false;

                        mVoxelsConverter.updateInternalStatesFromVoxels();
                        mVoxelsConverter.updateMeshFromInternalStates(mVoxelsConverter.mVoxels.mObject.GetComponent<MeshFilter>().mesh);
                        mVoxelsConverter.removeDeprecatedVertices();
                    }
                }
            }
            else if (mCutStatus == ECutState.ECT_FINISHED)
            {
                // finishCut runs on the call after the one that set FINISHED, and that call
                // returns true.
                finishCut();
                _returnValue = true;
            }
            mModifiedVoxels.Clear();
            return _returnValue;
        }
        /// <summary>
        /// Keeps only the last sample so the next cut's start sample overwrites it, returns to not
        /// started, raises the cut-finished flag, and reloads the pixel buffer from the color
        /// texture. The trajectory must not be empty, since the last sample is read first; any
        /// earlier update call leaves at least one.
        /// </summary>
        public void finishCut()
        {
            Vector2 lLastSample = mCutTrajectory[mCutTrajectory.Count - 1];
            mCutTrajectory.Clear();
            mCutTrajectory.Add(lLastSample);

            mCutStatus = ECutState.ECT_NOT_STARTED;
            mCutFinished = true;
            mColorPixels = mVoxelizedObject.mColorTexture.GetPixels32();
        }

        public bool isBeingCutted()
        {
            return mCutStatus == ECutState.ECT_STARTED;
        }

        //used to avoid multiple calls of cut finished action for the same cut
        public void acknowledgeCutFinished()
        {
            mCutFinished = false;
        }

        public bool cutFinished()
        {
            return mCutFinished;
        }

        public Bounds getMainShapeBounds()
        {
            return mVoxelizedObject.mObject.GetComponent<Renderer>().bounds;
        }

        /// <summary>
        /// While a cut runs, the latest 0..1 sample maps to a texture pixel, and its red channel is
        /// scaled to 0..100. On a 64x64 texture, sample (0.5, 0.25) reads pixel (32, 16), and red
        /// 0.5 gives 50. Samples outside the texture, and calls outside a cut, give 0.
        /// </summary>
        public int getHardnessOfCurrentCut()
        {
            if (isBeingCutted())
            {
                int x = (int)(mCutTrajectory[mCutTrajectory.Count - 1].x * mVoxelizedObject.mHardnessTexture.width);
                int y = (int)(mCutTrajectory[mCutTrajectory.Count - 1].y * mVoxelizedObject.mHardnessTexture.height);
                if (x < 0 || x >= mVoxelizedObject.mHardnessTexture.width || y < 0 || y >= mVoxelizedObject.mHardnessTexture.height)
                {
                    return 0;
                }
                return (int)(((Color)MbImageTools.GetPixel(mVoxelizedObject.mHardnessTexture.GetPixels32(), mVoxelizedObject.mHardnessTexture.width, x, y)).r * 100);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Ideal cuts form a queue: addIdealCut appends, this returns the head or null when empty,
        /// and popCurrentIdealCut drops the head and does nothing when empty.
        /// </summary>
        public MbCutTrajectory getCurrentCut()
        {
            if (mIdealCuts.Count > 0)
            {
                return mIdealCuts[0];
            }
            return null;
        }

        public void addIdealCut(MbCutTrajectory pCutTrajectory)
        {
            mIdealCuts.Add(pCutTrajectory);
        }

        public virtual void popCurrentIdealCut()
        {
            if (mIdealCuts.Count > 0)
            {
                mIdealCuts.RemoveAt(0);
            }
        }
        public GameObject getCurrentShapeGameObject()
        {
            return mVoxelizedObject.mObject;
        }

        public bool isBeingCutFromReverseDirection()
        {
            return mIsBeingCutFromReverseDirection;
        }

        public void setVisible(bool pStatus)
        {
            mVoxelizedObject.setVisible(pStatus);
        }

        public void setSubVoxelDiggingAxis(MbSubVoxelDiggingAxis pAxis)
        {
            mSubVoxelDiggingAxis = pAxis;
        }
        public MbVoxelizedObject getVoxelizedObject()
        {
            return mVoxelizedObject;
        }

        public MbMarchingCubesVoxelsConverter getConverter()
        {
            return mVoxelsConverter;
        }

        public void destroy()
        {
            mVoxelizedObject.destroy();
        }


        /// <summary>
        /// Draws the head ideal cut into the pixel buffer as segments between consecutive samples,
        /// then writes the buffer to the renderer's main texture and uploads it with Apply. An
        /// ideal cut must be queued, because getCurrentCut returns null otherwise. Sample x and y
        /// are object x and z, mapped like the trajectory: with size.x 2 and width 256, x -0.5
        /// gives 0.25 * 256 = 64.
        /// </summary>
        public void drawIdealCutOnColorTexture(float pIdealCutWidth)
        {
            for (int i = 0; i < getCurrentCut().getSamplesCount() - 1; i++)
            {
                MbCutTrajectorySample lSampleA = getCurrentCut().getSample(i);
                MbCutTrajectorySample lSampleB = getCurrentCut().getSample(i + 1);

                int lSampleCoordAX = (int)((((lSampleA.getPosition().x) / mVoxelizedObject.mSize.x) + 0.5f) * mVoxelizedObject.mColorTexture.width);
                int lSampleCoordAY = (int)((((lSampleA.getPosition().y) / mVoxelizedObject.mSize.z) + 0.5f) * mVoxelizedObject.mColorTexture.height);

                int lSampleCoordBX = (int)((((lSampleB.getPosition().x) / mVoxelizedObject.mSize.x) + 0.5f) * mVoxelizedObject.mColorTexture.width);
                int lSampleCoordBY = (int)((((lSampleB.getPosition().y) / mVoxelizedObject.mSize.z) + 0.5f) * mVoxelizedObject.mColorTexture.height);

                MbImageAnalysis.drawSegment(mColorPixels, mVoxelizedObject.mColorTexture.width, mVoxelizedObject.mColorTexture.height
                  , lSampleCoordBX, lSampleCoordBY, lSampleCoordAX, lSampleCoordAY, mIdealCutColor, pIdealCutWidth);
            }

            (mVoxelizedObject.mObject.GetComponent<Renderer>().material.mainTexture as Texture2D).SetPixels32(mColorPixels);

            (mVoxelizedObject.mObject.GetComponent<Renderer>().material.mainTexture as Texture2D).Apply();
        }

    }
}
