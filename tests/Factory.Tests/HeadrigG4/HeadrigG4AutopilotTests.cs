using Factory.Exercise.HeadrigG4;
using Xunit;

namespace FactoryTests
{
	/// <summary>The HeadrigG4's autopilots, as the exercise's simulation variables turn them on.</summary>
	public class HeadrigG4AutopilotTests
	{
		[Fact]
		public void TheAutopilotsPlaceTheCartBornesCaissonsDivisionAndBladeGuide()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION", "AUTOPILOT_PROVISION=true", "AUTOPILOT_CLAWS=true", "AUTOPILOT_DISCHARGE_AREA=true", "AUTOPILOT_CART_MOVE=true", "AUTOPILOT_BLADE_GUIDE=true"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				WFHeadrigG4Billon lBillon = lRun.OnCart();
				lRun.Run(200);
				Assert.True(lTool.isCartProvisioningAllowed(), "cart at the loading place for the log's length");
				WFBorneElementSet lSet = lTool.CartElement.BorneElementSet;
				Assert.Equal(new[] { true, true, lBillon.getLengthMM() > 2500f, lBillon.getLengthMM() > 3500f },
					new[] { lSet.BorneElement1.isEnabled(), lSet.BorneElement2.isEnabled(), lSet.BorneElement3.isEnabled(), lSet.BorneElement4.isEnabled() });

				// The claws close on the caissons' contact with the log, which the physics stand-in does not make: the log is held here.
				float lGuide = lTool.BladeGuideElement.getCurrentWorldPosition().y, lCaisson = lSet.BorneElement1.Caisson.Animation.getPosition();
				lBillon.lockBillon();
				lRun.Run(200);
				Assert.True(lTool.getDivisionProgram().getCommandsQuantity() > 0, "division");
				Assert.NotEqual(lCaisson, lSet.BorneElement1.Caisson.Animation.getPosition());
				Assert.NotEqual(lGuide, lTool.BladeGuideElement.getCurrentWorldPosition().y);
				Assert.True(lTool.isBladeGuideAtRightPosition(), "blade guide");
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}
	}
}
