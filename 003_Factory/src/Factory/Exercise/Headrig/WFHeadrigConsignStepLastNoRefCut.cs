/*
 * Last no-reference cut: repeats the three NoRefCut constructors unchanged, so a missing consign
 * or orientation still defaults to 0 and isNoReferenceCut stays true; the only addition is
 * isLastClaw returning true.
 */
namespace Factory.Exercise.Headrig
{
    public class WFHeadrigConsignStepLastNoRefCut : WFHeadrigConsignStepNoRefCut
    {
        public WFHeadrigConsignStepLastNoRefCut(WFCutContext pCutType)
            : base(pCutType){ }

        public WFHeadrigConsignStepLastNoRefCut(WFCutContext pCutType, float pCutOrientation)
            : base(pCutType, pCutOrientation) { }

        public WFHeadrigConsignStepLastNoRefCut(WFCutContext pCutType, float pCutConsign, float pCutOrientation)
            : base(pCutType, pCutConsign, pCutOrientation) { }

        override public bool isLastClaw() { return true; } // isLastClaw //
        
    } // WFHeadrigConsignStepLastNoRefCut //

} // Factory.Exercise.Headrig //
