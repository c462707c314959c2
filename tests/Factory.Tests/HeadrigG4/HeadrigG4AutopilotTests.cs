using Factory;
using Factory.Exercise.HeadrigG4;
using Quarevo.Exercise;
using Quarevo.Vulcan.Object;
using Xunit;

namespace FactoryTests
{
	/// <summary>The HeadrigG4's autopilots, as the exercise's simulation variables turn them on.</summary>
	public class HeadrigG4AutopilotTests
	{
		/// <summary>A humpback 5 m x 600 log (its consign drawn: 19 cuts, quarter and half turns), a humpback 2 m x 300 one (seed 2, consign d300_01: 8 cuts, three turns, its last 200 mm block pushed off the cart past the caissons onto the evacuation conveyor).</summary>
		[Theory]
		[InlineData(1, "BILLON_STD_QUANTITY=0", "BILLON_HUMPBACK_QUANTITY=1", "CONSIGN_FILTER=", 19)]
		[InlineData(2, "BILLON_STD_QUANTITY=0", "BILLON_HUMPBACK_QUANTITY=1", "CONSIGN_FILTER=d300_01", 8)]
		public void TheAutopilotsBringTurnHoldSawAndDischargeTheLogToTheEnd(int pSeed, string pStd, string pHumpback, string pConsign, int pCuts)
		{
			using (var lRun = new G4Run(pSeed, "MONO_CUT_RELEVANCE", "AUTOPILOT_PROVISION=true", "AUTOPILOT_CLAWS=true", "AUTOPILOT_DISCHARGE_AREA=true", "AUTOPILOT_CART_MOVE=true", "AUTOPILOT_BLADE_GUIDE=true",
				pStd, "BILLON_TRAP_QUANTITY=0", "BILLON_CONIC_QUANTITY=0", pHumpback, pConsign))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				WFHeadrigG4Billon lBillon = lTool.getProcessedBillon();
				// The log falls onto the provision conveyor, which starts half a second (of the clock) later and brings it to the butee.
				Assert.True(lRun.Until(() => lTool.ProvisionConveyor.Animation.getSpeed() > 0f, 600), "provision conveyor");
				Assert.True(lRun.Until(() => lBillon.isOnProvisionConveyorButee(), 900), "butee");
				// The butee opens once the cart is in front: the log falls onto the cart in front of the caissons, which come to it, and is held.
				Assert.True(lRun.Until(() => lBillon.isOnCart(), 600), "on the cart");
				Assert.True(lRun.Until(() => lBillon.isLocked(), 300), "claws");
				// The blade guide comes down to its height over the log (at least 1 cm above it).
				Assert.True(lRun.Until(() => lTool.isBladeGuideAtRightPosition(), 300), "blade guide");
				Assert.True(WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError()), "turned to the consign");
				// Its consign: the cuts of each face, its turns, then the last board pushed off onto the evacuation conveyor.
				MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
				for (int i = 0; i < 16000 && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING; i++) lResult = lRun.Run();
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lResult);
				Assert.Equal(pCuts, lBillon.getCutQuantity());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.SUCCEED, lRun.Final.Status);
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}
	}
}
