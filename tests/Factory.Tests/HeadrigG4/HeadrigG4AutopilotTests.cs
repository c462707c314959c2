using Factory;
using Factory.Exercise.HeadrigG4;
using Xunit;

namespace FactoryTests
{
	/// <summary>The HeadrigG4's autopilots, as the exercise's simulation variables turn them on.</summary>
	public class HeadrigG4AutopilotTests
	{
		[Fact]
		public void TheAutopilotsTurnHoldSetAndSawTheLog()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION", "AUTOPILOT_PROVISION=true", "AUTOPILOT_CLAWS=true", "AUTOPILOT_DISCHARGE_AREA=true", "AUTOPILOT_CART_MOVE=true", "AUTOPILOT_BLADE_GUIDE=true"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				// The conveyor starts half a second (of the clock) after the log is seen on it.
				Assert.True(lRun.Until(() => lTool.ProvisionConveyor.Animation.getSpeed() > 0f, 5000), "provision conveyor");
				// The log rolls off the conveyor under gravity, which the physics stand-in has not: it is laid on the cart.
				WFHeadrigG4Billon lBillon = lRun.OnCart();
				Assert.True(lRun.Until(() => lBillon.isLocked(), 300), "claws");
				Assert.True(WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError()), "turned to the consign");
				Assert.True(lTool.getDivisionProgram().getCommandsQuantity() > 0, "division");
				Assert.True(lRun.Until(() => lBillon.isCutting(), 600), "cart into the blade");
				Assert.True(lTool.isBladeGuideAtRightPosition(), "blade guide");
				Assert.True(lRun.Until(() => lBillon.getCutQuantity() == 1, 900), "slab cut");
				// The next board goes to another discharge zone than the slab's.
				Assert.True(lRun.Until(() => !lTool.Zone4.Animation.isAtEndPosition(), 900), "discharge zone");
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}
	}
}
