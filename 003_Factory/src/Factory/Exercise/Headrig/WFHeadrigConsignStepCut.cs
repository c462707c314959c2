/*
 * Plain cut step: forwards the consign as the base's first argument, with orientation fixed at 0
 * and label consign_Cut.
 */
namespace Factory.Exercise.Headrig
{
    public class WFHeadrigConsignStepCut : WFHeadrigConsignStep
    {
        public WFHeadrigConsignStepCut(float pCutConsign, WFCutContext pCutType)
            : base(pCutConsign, 0, pCutType, "consign_Cut")
        {
        } // WFHeadrigConsignStepCut //

    } // WFHeadrigConsignStepCut //

} // Factory.Exercise.Headrig //
