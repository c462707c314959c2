/*
 * Rotation-only step with cut context CC_NONE: the one-argument form sends consign 0 under
 * consign_Rotate, and the two-argument form sends the sawing rest as the consign under
 * consign_RotateSR.
 */
namespace Factory.Exercise.Headrig
{
    public class WFHeadrigConsignStepRotate : WFHeadrigConsignStep
    {
        public WFHeadrigConsignStepRotate(float pCutOrientation)
            : base(0, pCutOrientation, WFCutContext.CC_NONE, "consign_Rotate") { }

        public WFHeadrigConsignStepRotate(float pCutOrientation, float pSawingRest)
            : base(pSawingRest, pCutOrientation, WFCutContext.CC_NONE, "consign_RotateSR") { }

        override public bool isRotationOnly() { return true; } // isRotationOnly //

    } // WFHeadrigConsignStepRotate //

} // Factory.Exercise.Headrig //
