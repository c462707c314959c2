/*
 * Describes one step of a headrig consign as a cut size, a relative angle, a cut type and display
 * text, all fixed at construction. The constructor is protected, so steps are created only through
 * subclasses. The virtual predicates all default to false and let a subclass mark itself as an
 * evacuation, rotation-only, no-reference-cut or last-claw step.
 */
namespace Factory.Exercise.Headrig
{
    public class WFHeadrigConsignStep
    {
        protected WFCutContext mCutType;
        protected float mCutConsign; // in mm
        protected float mCutOrientation; // in degrees
        protected string mStepText; // in UTF8

        protected WFHeadrigConsignStep(float pCutConsign, float pCutOrientation, WFCutContext pCutType, string pStepText)
        {
            mCutType = pCutType;
            mCutConsign = pCutConsign;
            mCutOrientation = pCutOrientation;
            mStepText = pStepText;
        }

        public float getRelativeAngle()
        {
            return mCutOrientation;
        }

        public float getCutSize()
        {
            return mCutConsign;
        }

        public WFCutContext getCutType()
        {
            return mCutType;
        }

        public string getStepText()
        {
            return mStepText;
        }

        public virtual bool isEvacuation()
        {
            return false;
        }

        /// <summary>
        /// The consign's cut list leaves out any step that returns true here or from
        /// isNoReferenceCut.
        /// </summary>
        public virtual bool isRotationOnly()
        {
            return false;
        }

        public virtual bool isNoReferenceCut()
        {
            return false;
        }

        public virtual bool isLastClaw()
        {
            return false;
        }
    }
}
