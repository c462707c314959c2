using Factory;
using Factory.Exercise.HeadrigG4;
using Xunit;

namespace FactoryTests
{
	/// <summary>The HeadrigG4's autopilots, as the exercise's simulation variables turn them on.</summary>
	public class HeadrigG4AutopilotTests
	{
		[Fact]
		public void TheAutopilotsBringTurnHoldAndSawTheLog()
		{
			using (var lRun = new G4Run("MONO_CUT_RELEVANCE", "AUTOPILOT_PROVISION=true", "AUTOPILOT_CLAWS=true", "AUTOPILOT_DISCHARGE_AREA=true", "AUTOPILOT_CART_MOVE=true", "AUTOPILOT_BLADE_GUIDE=true"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				WFHeadrigG4Billon lBillon = lTool.getProcessedBillon();
				// The log falls onto the provision conveyor, which starts half a second (of the clock) later and brings it to the butee.
				Assert.True(lRun.Until(() => lTool.ProvisionConveyor.Animation.getSpeed() > 0f, 600), "provision conveyor");
				Assert.True(lRun.Until(() => lBillon.isOnProvisionConveyorButee(), 900), "butee");
				// The butee opens once the cart is in front: the log falls onto the cart, against the caissons, and is held.
				Assert.True(lRun.Until(() => lBillon.isOnCart(), 600), "on the cart");
				Assert.True(lRun.Until(() => lBillon.isLocked(), 300), "claws");
				Assert.True(WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError()), "turned to the consign");
				Assert.True(lRun.Until(() => lBillon.getCutQuantity() == 1, 900), "slab cut");
				Assert.True(lRun.Until(() => lTool.getConsignManager().getActiveStep() is WFHeadrigG4ConsignStepRotate, 3000), "rotate step");
				// The rotate step: claws up, caissons back, the log turned and held again.
				Assert.True(lRun.Until(() => lBillon.isLocked() && WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError()), 1500), "turned at the rotate step");
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}
	}
}
