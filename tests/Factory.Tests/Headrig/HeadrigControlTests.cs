using Factory.Exercise;
using Factory.Exercise.Headrig;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>What the operator does at the Headrig desk, as the GUI's input caches bring it, through the station's bindings.</summary>
	public class HeadrigControlTests
	{
		// Bit of a button's "down" state in an input cache (3 bits a button: down, hold, up).
		static int Down(int pButton) { return 1 << (3 * pButton); }

		[Fact]
		public void JoysticksPedalAndKeypadDriveTheMachine()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION"))
			{
				lRun.Run(3);
				WFHeadrigTool lTool = lRun.Tool;

				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 1f));
				lRun.Run(30);
				Assert.True(lTool.Cart.Animation.getPosition() > 0f, "cart");
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 1f, 0f));
				lRun.Run(30);
				Assert.True(lTool.Claw1Caisson.Animation.getPosition() > 0f, "caissons");
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, Down(2)));
				lRun.Run(30);
				Assert.True(lTool.BladeGuide.Animation.getPosition() > 0f, "blade guide");
				lRun.Input(HeadrigRun.Joy("PEDAL_JOY", 0f, 0f, Down(0)));
				lRun.Run(2);
				Assert.True((bool)Engine.Get(lTool.getProcessedBillon(), "mProvisionConveyorMove"), "provision");
				lRun.Input(HeadrigRun.Key("DIV_UI_L2_C7", 1));
				lRun.Run(30);
				Assert.True(lTool.ZoneF.Animation.getPosition() > 0f, "discharge");
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}

		[Fact]
		public void AForbiddenActionIsRefusedCountedSentAndBlinks()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION"))
			{
				lRun.Run(3);
				GUITexture lWarn = GameObject.Find("guideWarnManipulationError").GetComponent<GUITexture>();
				Color lBefore = lWarn.color;
				// The claws close on nothing: no billon on the cart.
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, Down(0)));
				lRun.Run(2);
				Assert.Equal(0f, lRun.Tool.Claw1.Animation.getPosition());
				Assert.Equal(1, lRun.Tool.getManipulationErrorsCount());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Got(EX_MSG_MANIPULATION_ERROR.ID); }));
				Assert.Equal("CPRC_CANT_CLAWS_WHILE_NO_BILLON", lRun.Received.Find(m => m.Key == EX_MSG_MANIPULATION_ERROR.ID).Value["VALUE"].Value);
				Assert.NotEqual(lBefore, lWarn.color);
				// Turning the log with none on the cart.
				lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, Down(0)));
				lRun.Run(2);
				Assert.Equal(0f, lRun.Tool.RotateMeca.Animation.getPosition());
				Assert.Equal(2, lRun.Tool.getManipulationErrorsCount());
			}
		}

		[Fact]
		public void ABlockingForbiddenActionEndsTheRunAsAFatalError()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION"))
			{
				lRun.ClampPastTheSawLine();
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0.3f));
				Assert.True(lRun.Until(() => lRun.Billon.isCutting()));
				// The blade guide lowered in the cut.
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0.3f, Down(3)));
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Run(); lRun.Collect(); return lRun.Received.Exists(m => m.Key == Quarevo.Exercise.EX_MSG_FATAL_ERROR.ID); }));
				Assert.Equal("WF_RC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN", lRun.Received.Find(m => m.Key == Quarevo.Exercise.EX_MSG_FATAL_ERROR.ID).Value["VALUE"].Value);
				// The failed overlay stays until the GUI sends the error back, as its page does once acknowledged.
				Assert.True(GameObject.Find("exerciseFailed").GetComponent<GUITexture>().enabled);
				lRun.Send(Quarevo.Exercise.EX_MSG_FATAL_ERROR.ID, null);
				Assert.Equal(Quarevo.Exercise.MbExerciseUpdateResult.EXERCISE_ENDED, lRun.Run());
				Assert.False(GameObject.Find("exerciseFailed").GetComponent<GUITexture>().enabled);
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(Quarevo.Vulcan.Object.MbScoreStatus.FAILURE_FATAL, lRun.Final.Status);
				Assert.Equal("WF_RC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN", lRun.Final.FailureCode);
			}
		}
	}
}
