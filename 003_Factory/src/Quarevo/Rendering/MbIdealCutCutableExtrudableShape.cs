/*
 * Adds a queue of ideal cut trajectories to a cutable shape, with the front trajectory as the
 * current one. When a cut starts, the shape records whether it began nearer that trajectory's last
 * sample than its first (reverse direction). When a cut ends, the front is removed whether or not
 * the cut followed it. drawIdealCutOnColorTexture paints the current trajectory into the colour
 * pixels and uploads them to the texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbIdealCutCutableExtrudableShape<TriangulatorType>
      : MbCutableExtrudableShape<TriangulatorType> where TriangulatorType : MbITriangulator, new()
    {
        /// <summary>
        /// Colour of the painted ideal cut.
        /// </summary>
        protected static readonly Color32 C_IDEAL_CUT_COLOR = new Color32(255, 125, 125, 255);

        /// <summary>
        /// Queue of trajectories: added at the end, read and removed at index 0.
        /// </summary>
        protected List<MbCutTrajectory> mIdealCuts;

        /// <summary>
        /// Keeps its previous value when a cut starts with no ideal cut queued.
        /// </summary>
        protected bool mIsBeingCutFromRevDir;

        /// <summary>
        /// Starts with no trajectories; callers queue them with addIdealCut.
        /// </summary>
        public MbIdealCutCutableExtrudableShape(
            string pName,
            string pColorTexturePath,
            string pShapeTexturePath,
            Vector3 pShapeSize,
            Color32 pMeshBaseColor)
            : base(
                pName,
                pColorTexturePath,
                pShapeTexturePath,
                pShapeSize,
                pMeshBaseColor)
        {
            mIdealCuts = new List<MbCutTrajectory>();
        }


        public override void onCutStarted(Vector2 pCutCoord, Vector3 pCutPosition, float pCutOrientation, float pCutWidth)
        {
            var lCut = getCurrentCut();

            if (mIdealCuts.Count > 0)
            {
                // Converts a 0..1 cut coordinate to shape-local units centred on the origin: x =
                // 0.25 on a 10-wide shape gives -2.5.
                var lCutPosition = new Vector2
                {
                    x = (pCutCoord.x - .5f) * mShapeSize.x,
                    y = (pCutCoord.y - .5f) * mShapeSize.z
                };

                // True when the cut starts closer to the last sample than to the first; equal
                // distances count as forward.
                mIsBeingCutFromRevDir = Vector2.Distance(
                    lCutPosition,
                    lCut.getFirstSample().getPosition()) >
                        Vector2.Distance(
                            lCutPosition,
                            lCut.getLastSample().getPosition());
            }
        }


        public override void onCutEnded(Vector2 pCutCoord, Vector3 pCutPosition, float pCutOrientation, float pCutWidth)
        {
            // Removes the current trajectory on every cut end, so the next queued one becomes
            // current.
            popCurrentIdealCut();
        }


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


        protected void popCurrentIdealCut()
        {
            if (mIdealCuts.Count > 0)
            {
                mIdealCuts.RemoveAt(0);
            }
        }


        /// <summary>
        /// Needs a queued trajectory, since getCurrentCut returns null otherwise. Each sample maps
        /// back to a pixel by (pos / size + 0.5) * texture size, the inverse of onCutStarted's
        /// mapping: on a 10-wide shape with a 200-pixel texture, x = -2.5 gives (-0.25 + 0.5) * 200
        /// = 50. Consecutive samples are joined with drawSegment at width pIdealCutWidth.
        /// </summary>
        public void drawIdealCutOnColorTexture(float pIdealCutWidth)
        {
            for (int i = 0; i < getCurrentCut().getSamplesCount() - 1; i++)
            {

                var lSample = getCurrentCut().getSample(i);
                var lNextSample = getCurrentCut().getSample(i + 1);

                var lX1 = (int)(((lSample.getPosition().x / mShapeSize.x) + .5f) * mTextureWidth);
                var lY1 = (int)(((lSample.getPosition().y / mShapeSize.z) + .5f) * mTextureHeight);

                var lX2 = (int)(((lNextSample.getPosition().x / mShapeSize.x) + .5f) * mTextureWidth);
                var lY2 = (int)(((lNextSample.getPosition().y / mShapeSize.z) + .5f) * mTextureHeight);

                MbImageAnalysis.drawSegment(mColorPixels,
                                             mTextureWidth,
                                             mTextureHeight,
                                             lX2,
                                             lY2,
                                             lX1,
                                             lY1,
                                             C_IDEAL_CUT_COLOR,
                                             pIdealCutWidth);
            }



            // The edits live only in the CPU array until SetPixels32 and Apply upload them to the
            // texture the material shows.
            mColorTexture.SetPixels32(mColorPixels);
            mColorTexture.Apply();
        }

        public bool isBeingCutFromReverseDirection()
        {
            return mIsBeingCutFromRevDir;
        }
    }
}
