/*
 * A step that only turns the piece, with context CC_NONE. The first constructor stores 0 as the
 * cut size. The second stores its second argument as the cut size and uses the text key
 * "consign_RotateSR". Because isRotationOnly is true, that value never reaches the cut list.
 */
using Quarevo.Tools;


//-------------------------------------- Step 1 -------------------------------
//
// Création le 26/05/2021 
//
// Contient une étape d'une consigne de découpe (optimisé pour Headrig G5)
//
//-----------------------------------------------------------------------------
#region doc

// ****************************************************************************
//
//
#endregion doc

namespace Factory.Exercise.HeadrigG4
{
	// ****************************************************************************
	//
	// WFHeadrigG4ConsignStepRotate()
	//
	public
	class
	WFHeadrigG4ConsignStepRotate
	:
		WFHeadrigG4ConsignStep
	{
		public 
		WFHeadrigG4ConsignStepRotate( float pCutOrientation ) 
		:
		base( 0.0f , pCutOrientation , WFCutContext.CC_NONE , "consign_Rotate" )
		{}

    /// <summary>
    /// In WFd600_01, Rotate(90, 300) gives ANGLE 90 and CUT 300 in the consign JSON.
    /// </summary>
    public
    WFHeadrigG4ConsignStepRotate(float pCutOrientation, float pSawingRest)
    :
    base(pSawingRest, pCutOrientation, WFCutContext.CC_NONE, "consign_RotateSR")
    { }

    /// <summary>
    /// Also excluded by type from getEvaluatedStepsCount.
    /// </summary>
    public
    override
    bool
	  isRotationOnly()
    {
			return true ;
		}

		} // class WFHeadrigG4ConsignStepRotate
} // namespace Factory.Exercise.HeadrigG4
