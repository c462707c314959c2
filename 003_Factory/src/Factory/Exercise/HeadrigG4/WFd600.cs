/*
 * Registers the diameter-600 consigns with a manager. Two named consigns are registered only when
 * addRetakesInstructions is false, and a trap consign is always registered. Every consign here
 * reports diameter _600 through a shared abstract base and builds a fixed step queue. Each queue
 * starts with a no-reference cut, then alternates cut sequences with rotations and ends with an
 * evacuation. The step lists decide both the working sequence and the cut list the manager
 * serializes.
 */
using Factory.Application;
using Quarevo.Tools;
using System.Collections.Generic;
using static Factory.Application.WFBillonParameters;

//-------------------------------------- Trainer ¨600 --------------------------
//
// Création le 23/09/2021 
//
// Contient les consignes de découpe pour des arbres de ¨600
// Les cas d'écorces sont exclus
//
//------------------------------------------------------------------------------

namespace Factory.Exercise.HeadrigG4
{
	// ****************************************************************************
	//
	// WFd600
	public class WFd600
	{
		// ************************************************************************
		//
		// Register
		// tslConsign.exe method to build all the known consigns
		// a new consign instance shall be created here 
		// ! be carefull to the Cut Positions transmitted to add() !
		public static void
		Register( WFHeadrigG4ConsignsManager pConsignStack  , bool addRetakesInstructions )
		{
			// With retakes enabled, the manager gets no named d600 consign, so a d600 trap is only
			// reached through another consign of diameter _600.
			if ( !addRetakesInstructions )
			{
				pConsignStack.add( new WFd600_01() ); // couché + 75cm
				pConsignStack.add( new WFd600_02() ); // esquissage complexe

			}
			// Registered under _600; a second trap with that diameter is rejected by AddTrap.
			pConsignStack.AddTrap( new WFd600_Trap() );
		}


		// ************************************************************************
		//
		public
		abstract class
		WFAHeadrigG4Consign_d600
		:
		WFAHeadrigG4Consign
		{
			/// <summary>
			/// This single override gives every subclass the diameter that the manager uses as the
			/// trap key.
			/// </summary>
			public
			override
			WFBillonParameters.WFDiameter
			diameter { get { return WFBillonParameters.WFDiameter._600; } }
		} // class WFAHeadrigG4Consign_d600



		// ************************************************************************
		//
		// d600_Trap - Peuplier - Plot

		public
		class
		WFd600_Trap
			:
			WFAHeadrigG4Consign_d600
		{
			public
			override
			CutMethod
			cutMethod { get { return CutMethod.Plot; } }

			protected
			override
			Queue<WFHeadrigG4ConsignStep>
			buildSteps()
			{
				// 21 steps in all: 7 cuts, a turn of 180, then 10 cuts after the last no-reference
				// cut, which leaves 19 evaluated steps after generateSteps.
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();
				{
					steps.Enqueue( new WFHeadrigG4ConsignStepNoRefCut( WFCutContext.CC_DOSSE ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepRotate( 180 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepLastNoRefCut( WFCutContext.CC_DOSSE , 180 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
          // Counted in the cut list, which makes "27" appear 18 times: 17 cuts plus this one.
          steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 27));
        }
        return steps;
			}
		} // class WFd600_Trap



		// ************************************************************************
		//
		// d600_01 - Peuplier Scié / Esquissage Simple - Quartelot
		//
		public
		class
		WFd600_01
			:
			WFAHeadrigG4Consign_d600
		{
			public
			override
			CutMethod
			cutMethod { get { return CutMethod.Quartelot; } }

			protected
			override
			Queue<WFHeadrigG4ConsignStep>
			buildSteps()
			{
				// 23 steps, of which 3 rotations and 1 evacuation, so 19 evaluated steps after
				// generateSteps.
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();
				{
					steps.Enqueue( new WFHeadrigG4ConsignStepNoRefCut( WFCutContext.CC_DOSSE ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepRotate( 180 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepNoRefCut( WFCutContext.CC_DOSSE , 180) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_SECONDARY ) );
					// Turns 90 and stores 300 as the cut size; the cut list skips it as a
					// rotation.
					steps.Enqueue( new WFHeadrigG4ConsignStepRotate( 90, 300) );
					steps.Enqueue( new WFHeadrigG4ConsignStepNoRefCut( WFCutContext.CC_DOSSE, 90 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_FINISHED ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepRotate( 180 ) );
					// The last no-reference cut; the four cuts of 75 with context CC_FINISHED that
					// follow bring the total for "75" to 8 with the evacuation.
					steps.Enqueue( new WFHeadrigG4ConsignStepLastNoRefCut( WFCutContext.CC_DOSSE, 180 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_FINISHED ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_FINISHED ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_FINISHED ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_FINISHED ) );
          steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 75));
        }
        return steps;
			}
		} // class WFd600_01


		// ************************************************************************
		//
		// d600_02 - Peuplier Esquissage Complexe - Quartelot
		//
		public
		class
		WFd600_02
		:
		WFAHeadrigG4Consign_d600
		{
			public
			override
			CutMethod
			cutMethod { get { return CutMethod.Quartelot; } }

			protected
			override
			Queue<WFHeadrigG4ConsignStep>
			buildSteps()
			{
				// 25 steps, of which 3 rotations and 1 evacuation, so 21 evaluated steps. The cut
				// list reads "27" 6, "75" 8 and "15" 4.
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();
				{
					steps.Enqueue( new WFHeadrigG4ConsignStepNoRefCut( WFCutContext.CC_DOSSE ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepRotate( 180 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepNoRefCut( WFCutContext.CC_DOSSE, 180 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 27, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_SECONDARY ) );
					// Turns 90 and stores 225 as the cut size, which the cut list ignores.
					steps.Enqueue( new WFHeadrigG4ConsignStepRotate( 90, 225 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepNoRefCut( WFCutContext.CC_DOSSE, 90 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_FINISHED ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepRotate( 180 ) );
					// Same closing sequence as WFd600_01, but with two cuts of 15 instead of 15
					// then 27 before the cuts of 75.
					steps.Enqueue( new WFHeadrigG4ConsignStepLastNoRefCut( WFCutContext.CC_DOSSE, 180 ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 15, WFCutContext.CC_SECONDARY ) );
					steps.Enqueue( new WFHeadrigG4ConsignStepCut( 75, WFCutContext.CC_FINISHED ) );
          steps.Enqueue(new WFHeadrigG4ConsignStepCut(75, WFCutContext.CC_FINISHED));
          steps.Enqueue(new WFHeadrigG4ConsignStepCut(75, WFCutContext.CC_FINISHED));
          steps.Enqueue(new WFHeadrigG4ConsignStepCut(75, WFCutContext.CC_FINISHED));
          steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 75));
        }
        return steps;
			}
		} // class WFd600_02



	} // class WFd600
} // namespace Factory.Exercise.HeadrigG4
