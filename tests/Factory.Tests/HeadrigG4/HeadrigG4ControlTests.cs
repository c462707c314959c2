using Factory.Exercise.HeadrigG4;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>What the operator does at the HeadrigG4 desk, as the GUI's input caches bring it, through the station's bindings.</summary>
	public class HeadrigG4ControlTests
	{
		// Bit of a button's "up" state in an input cache (3 bits a button: down, hold, up; G4Run.Down).
		static int Up(int pButton) { return 4 << (3 * pButton); }

		[Fact]
		public void BornesClawsDivisionRotationAndBladeGuideDriveTheMachine()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				WFHeadrigG4Billon lBillon = lRun.OnCart();
				Assert.True(lBillon.isOnCart());
				lRun.SetBornes(lBillon);

				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, G4Run.Down(0)));
				lRun.Run(60);
				Assert.True(lBillon.isLocked(), "claws");

				// Manual division: 1 2 then "floating"; the 27 mm shortcut adds the next board.
				foreach (string lKey in new[] { "DIV_UI_L1_C1", "DIV_UI_L1_C2" }) { lRun.Input(HeadrigRun.Key(lKey, 0)); lRun.Run(); }
				lRun.Input(HeadrigRun.Key("DIV_UI_L2_C3", 1));
				lRun.Run();
				Assert.Equal(WFHeadrigG4DivisionProgram.WFMode.WF_FLOTTANT, lTool.getDivisionProgram().getMode());
				Assert.Equal(12f, lTool.getDivisionProgram().getCurrentCommand());
				lRun.Input(HeadrigRun.Key("DIV_UI_L3_C2", 2));
				lRun.Run();
				Assert.Equal(27f, lTool.getDivisionProgram().getLastCommand());

				// Turning left fans the caissons out from the first; the button let go stops them.
				WFBorneElementSet lSet = lTool.CartElement.BorneElementSet;
				lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, G4Run.Down(1)));
				lRun.Run(20);
				lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, Up(1)));
				lRun.Run();
				float lFirst = lSet.BorneElement1.Caisson.Animation.getPosition();
				Assert.True(lFirst > lSet.BorneElement2.Caisson.Animation.getPosition() && lFirst > 0f, "left");
				lRun.Run(5);
				Assert.Equal(lFirst, lSet.BorneElement1.Caisson.Animation.getPosition());
				lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, G4Run.Down(2)));
				lRun.Run(40);
				Assert.True(lSet.BorneElement4.Caisson.Animation.getPosition() > lSet.BorneElement1.Caisson.Animation.getPosition(), "right");

				float lGuide = lTool.BladeGuideElement.getCurrentWorldPosition().y;
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, G4Run.Down(2)));
				lRun.Run(20);
				Assert.True(lTool.BladeGuideElement.getCurrentWorldPosition().y > lGuide, "blade guide");

				// A program recorded under 1 (PROG 27 1 PROG) is kept when the next recording starts
				// (PROG PROG), and 1 PROG replays it.
				foreach (string lKey in new[] { "DIV_UI_L2_C8", "DIV_UI_L3_C2", "DIV_UI_L1_C1", "DIV_UI_L2_C8", "DIV_UI_L2_C8", "DIV_UI_L2_C8", "DIV_UI_L1_C1", "DIV_UI_L2_C8" })
				{
					lRun.Input(HeadrigRun.Key(lKey, lKey[8] - '1'));
					lRun.Run();
				}
				Assert.Equal(1, lTool.getDivisionProgram().getCommandsQuantity());
				Assert.Equal(27f, lTool.getDivisionProgram().getLastCommand());
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}
	}
}
