/*
 * A cut made without a reference, all of whose instances share the text key "consign_NoRefCut".
 * Because isNoReferenceCut returns true, buildCutList leaves these steps out of the cut list.
 * getEvaluatedStepsCount, which only checks types, still counts them. The three constructors
 * differ only in which of size and angle default to 0.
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
	// WFHeadrigG4ConsignStepNoRefCut()
	//
	public
	class
	WFHeadrigG4ConsignStepNoRefCut
	:
		WFHeadrigG4ConsignStep
	{
		/// <summary>
		/// Both size and angle are 0; WFd600 uses this form for the first cut of each consign.
		/// </summary>
		public 
		WFHeadrigG4ConsignStepNoRefCut( WFCutContext pCutType ) 
		:
		base( 0.0f , 0.0f , pCutType , "consign_NoRefCut" )
		{}
		/// <summary>
		/// Angle given and size 0, as in the steps that follow a rotation in WFd600.
		/// </summary>
		public 
		WFHeadrigG4ConsignStepNoRefCut( WFCutContext pCutType , float pCutOrientation ) 
		:
		base( 0.0f , pCutOrientation , pCutType , "consign_NoRefCut" )
		{}

		/// <summary>
		/// Context comes first here, although the base constructor takes size first.
		/// </summary>
		public
		WFHeadrigG4ConsignStepNoRefCut( WFCutContext pCutType, float pCutConsign, float pCutOrientation ) 
		:
		base(pCutConsign, pCutOrientation, pCutType, "consign_NoRefCut")
		{ }

    public
    override
    bool
    isNoReferenceCut()
    {
      return true;
    }

  } // class WFHeadrigG4ConsignStepNoRefCut
} // namespace Factory.Exercise.HeadrigG4
