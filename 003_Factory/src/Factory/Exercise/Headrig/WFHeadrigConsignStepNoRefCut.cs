/*
 * No-reference cut step labelled consign_NoRefCut: the three constructors differ only in which
 * values they supply, and a missing consign or orientation reaches the base as 0. isNoReferenceCut
 * returns true so callers can tell this step apart.
 */
namespace Factory.Exercise.Headrig
{
    public class WFHeadrigConsignStepNoRefCut : WFHeadrigConsignStep
    {
        public WFHeadrigConsignStepNoRefCut(WFCutContext pCutType)
            : base(0, 0, pCutType, "consign_NoRefCut") { }

        public WFHeadrigConsignStepNoRefCut(WFCutContext pCutType, float pCutOrientation)
            : base(0, pCutOrientation, pCutType, "consign_NoRefCut") { }

        public WFHeadrigConsignStepNoRefCut(WFCutContext pCutType, float pCutConsign, float pCutOrientation)
            : base(pCutConsign, pCutOrientation, pCutType, "consign_NoRefCut") { }

        override public bool isNoReferenceCut() { return true; } // isNoReferenceCut //
        
    } // WFHeadrigConsignStepNoRefCut //

} // Factory.Exercise.Headrig //
