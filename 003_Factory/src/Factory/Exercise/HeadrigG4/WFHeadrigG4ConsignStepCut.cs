/*
 * Two concrete steps with a zero angle: a plain cut of a given size and context, and an evacuation
 * step that reports isEvacuation. Both are counted in the cut list, but an evacuation is left out
 * of the evaluated-step count.
 */
using Quarevo.Tools;


//-------------------------------------- Step 1 -------------------------------
//
// Création le 26/05/2021 
//
//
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
	// WFHeadrigG4ConsignStepCut()
	//
	public
	class
	WFHeadrigG4ConsignStepCut
	:
		WFHeadrigG4ConsignStep
	{
		/// <summary>
		/// Angle is fixed at 0; the size is what buildCutList tallies.
		/// </summary>
		public
		WFHeadrigG4ConsignStepCut( float pCutConsign , WFCutContext pCutType )
		:
		base( pCutConsign , 0.0f , pCutType , "consign_Cut" )
		{}

	} // class WFHeadrigG4ConsignStepCut


		// ****************************************************************************
		//
		// WFHeadrigG4ConsignStepEvacuate()
		//
		public
		class
		WFHeadrigG4ConsignStepEvacuate
		:
			WFHeadrigG4ConsignStep
		{
			/// <summary>
			/// Argument order is context then size, the reverse of WFHeadrigG4ConsignStepCut.
			/// </summary>
			public
			WFHeadrigG4ConsignStepEvacuate(WFCutContext pCutType, float pCutSize)
			:
			base(pCutSize, 0.0f, pCutType, "consign_Evacuate")
			{ }

			/// <summary>
			/// The only override of isEvacuation among the classes shown.
			/// </summary>
			public override bool isEvacuation()
			{
				return true;
			}

		} // class WFHeadrigG4ConsignStepEvacuate
} // namespace Factory.Exercise.HeadrigG4
