/*
 * Evacuation step: takes the cut type and then the size, the reverse of the cut step's order,
 * forwards the size first with orientation 0, and flags isEvacuation.
 */
namespace Factory.Exercise.Headrig
{
    public class WFHeadrigConsignStepEvacuate : WFHeadrigConsignStep
    {

        public WFHeadrigConsignStepEvacuate(WFCutContext pCutType, float pCutSize)
            : base(pCutSize, 0, pCutType, "consign_Evacuate") { }

        override public bool isEvacuation() { return true; } // isEvacuation //
        
    } // WFHeadrigConsignStepEvacuate //

} // Factory.Exercise.Headrig //
