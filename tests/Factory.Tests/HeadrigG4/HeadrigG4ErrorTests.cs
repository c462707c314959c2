/*
 * Checks two refused actions on a G4Run. The first test closes the claws with nothing on the cart.
 * The claws must stay still, one manipulation error must be counted, and an
 * EX_MSG_MANIPULATION_ERROR carrying its code must be sent. The second test loads a log, closes
 * the claws, moves the caissons until the log reaches the blade's line, pushes the cart until it
 * cuts, then moves the caissons again. That must bring an EX_MSG_FATAL_ERROR. Once the GUI sends
 * the error back, the next Run must end the exercise with a FAILURE_FATAL score carrying the same
 * code.
 */
using Factory.Exercise;
using Factory.Exercise.HeadrigG4;
using Quarevo.Exercise;
using Quarevo.Vulcan.Object;
using Xunit;

namespace FactoryTests
{
	/// <summary>Actions that the HeadrigG4 refuses: counted and sent, or ending the run when they block.</summary>
	public class HeadrigG4ErrorTests
	{

		[Fact]
		public void ClawsClosingOnNothingAreRefusedCountedAndSent()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION"))
			{
				lRun.Run(3);
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, G4Run.Down(0)));
				lRun.Run(2);
				// Position 0 means the claws never moved.
				Assert.Equal(0f, lRun.Tool.CartElement.BorneElementSet.ClawElement1.Claw.Animation.getPosition());
				Assert.Equal(1, lRun.Tool.getManipulationErrorsCount());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Got(EX_MSG_MANIPULATION_ERROR.ID) != null; }));
				Assert.Equal("CPRC_CANT_CLAWS_WHILE_NO_BILLON", lRun.Got(EX_MSG_MANIPULATION_ERROR.ID)["VALUE"].Value);
			}
		}

		[Fact]
		public void MovingTheCaissonsWhileCuttingEndsTheRunWithAFatalError()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION", "AUTOPILOT_BLADE_GUIDE=true"))
			{
				lRun.Run(3);
				WFHeadrigG4Billon lBillon = lRun.OnCart();
				lRun.SetBornes(lBillon);
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, G4Run.Down(0)));
				lRun.Run(60);
				// Sixty frames with the claw button down are enough for the claws to lock the log
				// placed by OnCart and SetBornes.
				Assert.True(lBillon.isLocked());
				// The caissons bring the log across the blade's line, the cart takes it into the blade.
				for (int i = 0; i < 200 && lBillon.getGameObject().GetComponent<UnityEngine.Collider>().bounds.max.z < 0.1f; i++) { lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 1f, 0f)); lRun.Run(); }
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
				// Same pattern with up to 600 frames of forward stick, stopping on the first frame
				// the log reports cutting.
				for (int i = 0; i < 600 && !lBillon.isCutting(); i++) { lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 1f)); lRun.Run(); }
				Assert.True(lBillon.isCutting(), "cutting");
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", -1f, 0f));
				// The condition itself calls lRun.Run(), so the simulation keeps stepping for as
				// long as WaitFor asks for the message.
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Run(); return lRun.Got(EX_MSG_FATAL_ERROR.ID) != null; }));
				Assert.Equal("WF_RC_CANT_USE_CAISSON_WHILE_CUTTING", lRun.Got(EX_MSG_FATAL_ERROR.ID)["VALUE"].Value);
				// The GUI sends the error back once acknowledged: the run ends.
				lRun.Send(EX_MSG_FATAL_ERROR.ID, null);
				// Only after the acknowledgment does the next Run return EXERCISE_ENDED; the final
				// score is then collected separately.
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lRun.Run());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.FAILURE_FATAL, lRun.Final.Status);
				Assert.Equal("WF_RC_CANT_USE_CAISSON_WHILE_CUTTING", lRun.Final.FailureCode);
			}
		}
	}
}
