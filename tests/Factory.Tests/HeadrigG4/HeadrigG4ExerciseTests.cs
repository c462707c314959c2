using Factory.Exercise;
using Factory.Exercise.HeadrigG4;
using Factory.StateSendResults;
using Quarevo.Exercise;
using Quarevo.Vulcan.Object;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FactoryTests
{
	/// <summary>The HeadrigG4 exercise, begun behind the licence gate, run frame by frame as the Simu runs it.</summary>
	public class HeadrigG4ExerciseTests
	{
		[Fact]
		public void TheOrderIsChosenAndShownAndLeavingCarriesTheScoreAndTheCutResults()
		{
			using (var lRun = new G4Run("MONO_CUT_PROGRAMMING"))
			{
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_RUNNING, lRun.Run(5));
				// The order went to the GUI and its rows stand on the camera screen.
				Assert.NotNull(lRun.Got(EX_MSG_TO_UI_PROGRAMMING_ORDER.ID));
				Assert.True(WFUICameraScreen.Get().getDisplayStatus());
				WFUIHeadrigG4ProgrammingOrder lPanel = WFUICameraScreen.HeadrigG4ProgrammingOrder;
				Transform lRows = (lPanel.m_OrderDetailsDiv.activeSelf ? lPanel.m_OrderDetailsDiv : lPanel.m_OrderDetailsMT4Div).transform;
				Assert.True(lRows.childCount > 0);
				Assert.Matches("^[0-9]+ X [0-9x]+mm ", lRows.GetChild(0).Find("OrderDetailText").GetComponent<Text>().text);
				Assert.NotNull(lRun.Tool.getProcessedBillon());

				lRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, null);
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lRun.Run());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.FAILURE_ABORTED, lRun.Final.Status);
				// What the send-results screen shows: one line for the log on the cart.
				var lResults = UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS.BuildData(WFHeadrigG4Tool.billonCutResults, lRun.Variation);
				Assert.Equal(1, lResults.Count);

				// The next exercise in the session, without the retake circuit, builds and turns it off; the one after with it
				// finds it turned off and turns it on again.
				lRun.Enter(G4Run.HeadrigVariation("MONO_CUT_COORDINATION"));
				Assert.False(Object.FindObjectOfType<RetakeCircuit>(true).gameObject.activeSelf);
				lRun.Run(5);
				lRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, null);
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lRun.Run());
				lRun.Enter(lRun.Variation);
				Assert.NotNull(Object.FindObjectOfType<RetakeCircuit>());
			}
		}

		[Fact]
		public void TheLogsComeOneAfterAnotherTheConicOneAsksForItsButtonAndTheLastEndsTheRun()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION", "BILLON_STD_QUANTITY=1", "BILLON_TRAP_QUANTITY=0", "BILLON_CONIC_QUANTITY=1", "BILLON_HUMPBACK_QUANTITY=0"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				int lConic = 0, lLogs = 0;
				MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
				while (lResult == MbExerciseUpdateResult.EXERCISE_RUNNING && lLogs < 5)
				{
					WFHeadrigG4Billon lBillon = lTool.getProcessedBillon();
					lLogs++;
					if (lTool.m_ConicBillonButtonRequired)
					{
						lConic++;
						lRun.Input(HeadrigRun.Key("DIV_UI_L2_C9", 1));
						lRun.Run();
						Assert.False(lTool.m_ConicBillonButtonRequired);
					}
					// The log brought onto the cart and pushed off onto the evacuation conveyor, which carries it out: the next one comes.
					lRun.OnCart();
					lRun.Discharge(lBillon);
					for (int i = 0; i < 600 && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING && lBillon == lTool.getProcessedBillon(); i++) lResult = lRun.Run();
					Assert.True(lResult != MbExerciseUpdateResult.EXERCISE_RUNNING || lBillon != lTool.getProcessedBillon());
				}
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lResult);
				Assert.Equal(2, lLogs);
				Assert.Equal(1, lConic);
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}

		[Fact]
		public void ARunOfOneConicLogAloneBringsIt()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION", "BILLON_STD_QUANTITY=0", "BILLON_TRAP_QUANTITY=0", "BILLON_CONIC_QUANTITY=1", "BILLON_HUMPBACK_QUANTITY=0"))
			{
				lRun.Run(3);
				Assert.NotNull(lRun.Tool.getProcessedBillon());
				Assert.True(lRun.Tool.m_ConicBillonButtonRequired);
			}
		}

		[Fact]
		public void TheTrapOf400CutsTheBoardsItsOrderShows()
		{
			// The consign's cut list, as the GUI shows it: each 27 mm cut, the discharge too, makes one of the order's pieces.
			var lTrap = new WFd400.WFd400_Trap();
			lTrap.generateSteps();
			int lCuts = 0;
			foreach (Quarevo.Tools.JSONNode lCut in lTrap.getConsign()["CUTLIST"].AsArray) if (lCut["CUT"].Value == "27") lCuts += lCut["COUNT"].AsInt;
			Assert.Equal(System.Linq.Enumerable.Sum(lTrap.GetResultProducts().Values), lCuts);
		}

		[Fact]
		public void TheOperatorTakesALogOfThreeMetresByTheBindingsThroughItsConsignToTheEnd()
		{
			// Seed 4 draws a standard 3 m x 300 log; its consign d300_02: 3 cuts, a half turn, 3 cuts, its discharge.
			using (var lRun = new G4Run(4, "MONO_CUT_RELEVANCE", "BILLON_STD_QUANTITY=1", "BILLON_TRAP_QUANTITY=0", "BILLON_CONIC_QUANTITY=0", "BILLON_HUMPBACK_QUANTITY=0", "CONSIGN_FILTER=d300_02"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				WFHeadrigG4ConsignsManager lConsign = lTool.getConsignManager();
				// The blade guide up to its top (right joystick, third button), the log brought onto the cart and held.
				Assert.True(lRun.Until(() => lTool.BladeGuideElement.getCurrentWorldPosition().y >= 1.19f, HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, G4Run.Down(2)), 600), "blade guide");
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
				WFHeadrigG4Billon lBillon = lRun.Held();
				Assert.Equal(3000f, lBillon.getLengthMM());
				for (int lSteps = 0; lSteps < 12 && !lConsign.getActiveStep().isEvacuation(); lSteps++)
				{
					WFHeadrigG4ConsignStep lStep = lConsign.getActiveStep();
					if (lStep.isRotationOnly() && !Factory.WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError()))
					{
						Turn(lRun, lBillon);
						continue;
					}
					// A turn is done once the next cut begins: that cut's size.
					if (lStep.isRotationOnly()) lStep = lConsign.getActiveRemainingSteps().ToArray()[1];
					Place(lRun, lBillon, lStep.getCutSize() > 0f ? lStep.getCutSize() : lBillon.getAutopilotDosseCutSize().CutSizeMM);
					Zone(lRun, lStep);
					lRun.Pass(float.MaxValue);
				}
				Assert.Equal(6, lBillon.getCutQuantity());
				Zone(lRun, lConsign.getActiveStep());
				// The claws open and the caissons push the last board off onto the evacuation conveyor, which carries it out.
				Open(lRun, lBillon);
				lRun.Discharge(lBillon);
				MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
				for (int i = 0; i < 1200 && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING; i++) lResult = lRun.Run();
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lResult);
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.SUCCEED, lRun.Final.Status);
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}

		/// <summary>The held log placed for a board of pSizeMM: the caissons, which carry it, forward or back (right joystick), slower near the mark.</summary>
		static void Place(G4Run pRun, WFHeadrigG4Billon pBillon, float pSizeMM)
		{
			float lTravel = pRun.Tool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.AnimationDistance * Factory.WFConstants.C_MM_TO_UNITY;
			Assert.True(pRun.Until(() => System.Math.Abs(pBillon.getCutPositionError(pSizeMM, pRun.Tool.getRefDistanceMM())) <= Factory.WFConstants.C_GLOBAL_POSITION_TOLERANCE, 600, () =>
			{
				float lError = pBillon.getCutPositionError(pSizeMM, pRun.Tool.getRefDistanceMM());
				return HeadrigRun.Joy("RIGHT_JOY", System.Math.Sign(lError) * System.Math.Min(0.4f, System.Math.Abs(lError) / lTravel), 0f);
			}), "placed for " + pSizeMM);
			pRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			pRun.Run();
		}

		/// <summary>The discharge zone of the step's piece chosen on the keypad's fourth layer: dosse 4, secondary 3, main 2, finished 1.</summary>
		static void Zone(G4Run pRun, WFHeadrigG4ConsignStep pStep)
		{
			int lZone = System.Array.IndexOf(new[] { WFCutContext.CC_FINISHED, WFCutContext.CC_MAIN, WFCutContext.CC_SECONDARY, WFCutContext.CC_DOSSE }, pStep.getCutType());
			pRun.Input(HeadrigRun.Key("DIV_UI_L4_C" + (5 + lZone), 3));
			pRun.Run();
		}

		/// <summary>The claws opened (right joystick, first button) once the cart stands still.</summary>
		static void Open(G4Run pRun, WFHeadrigG4Billon pBillon)
		{
			Assert.True(pRun.Until(() => pRun.Tool.CartElement.getAnimationSpeed() == 0f, HeadrigRun.Joy("RIGHT_JOY", 0f, 0f), 300), "cart still");
			pRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, G4Run.Down(0)));
			pRun.Run(60);
			Assert.False(pBillon.isLocked(), "claws open");
		}

		/// <summary>A turn: the caissons back with the log, the claws open, the turning gear up (left joystick, first button), the log turned by the left stick, the gear down, the log held again.</summary>
		static void Turn(G4Run pRun, WFHeadrigG4Billon pBillon)
		{
			WFHeadrigG4Tool lTool = pRun.Tool;
			// Their first move ends the shift, whose bounds their start stood for.
			pRun.Input(HeadrigRun.Joy("RIGHT_JOY", -0.4f, 0f));
			pRun.Run();
			Assert.True(pRun.Until(() => lTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition(), HeadrigRun.Joy("RIGHT_JOY", -0.4f, 0f), 600), "caissons back");
			Open(pRun, pBillon);
			pRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, G4Run.Down(0)));
			Assert.True(pRun.Until(() => !lTool.isRotateMecaDown() && lTool.RotateMeca.Animation.isAtEndPosition(), 300), "gear up");
			Assert.True(pRun.Until(() => Factory.WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError()), 1200,
				() => HeadrigRun.Joy("LEFT_JOY", lTool.getBillonOrientationError() <= 180f ? -1f : 1f, 0f)), "turned");
			pRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, G4Run.Down(0)));
			Assert.True(pRun.Until(() => lTool.areAllRotateMecaDown(), 300), "gear down");
			pRun.Held();
		}
	}
}
