using System.Threading;
using Factory.Exercise;
using Factory.Exercise.Headrig;
using Quarevo.Exercise;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>The Headrig exercise, begun behind the licence gate, run frame by frame as the Simu runs it.</summary>
	public class HeadrigExerciseTests
	{
		[Fact]
		public void EnterBuildsTheRunWithItsBillonAndLeavingCarriesTheScoreAndStopsTheStream()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION"))
			{
				Assert.True(lRun.Tool.isValid());
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_RUNNING, lRun.Run(10));
				// The first billon waits at the spawn point on the provision conveyor, which stopped it; the page and the bindings went out.
				Assert.Equal(new Vector3(-3f, 0.3f, 0.6f), lRun.Tool.getProcessedBillon().getGameObject().transform.position);
				Assert.True(lRun.Got(EX_MSG_UPDATE_DEVICE_BINDINGS.ID));
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Streamed > 0; }));

				lRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, EX_MSG_LEAVE_BEFORE_END.BuildData());
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lRun.Run());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.FAILURE_ABORTED, lRun.Final.Status);
				Assert.Contains("_LEARNING_VARS_.CART_SPEED", lRun.Final.toJsonString());
				var lStream = (Thread)Engine.Get(lRun.Exercise, "mSendResultsThread");
				Assert.True(lStream.Join(2000));
			}
		}

		[Fact]
		public void TheConveyorBringsTheBillonToTheCartWhichCarriesItThroughTheBladeIntoABillonAndAScrap()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION"))
			{
				lRun.ClampPastTheSawLine();
				GameObject lLog = lRun.Billon.getGameObject();
				// The cart carries it through the blade: the cut leaves the billon and a scrap beside it; the next step of the consign is active.
				Assert.IsType<WFHeadrigConsignStepNoRefCut>(lRun.Tool.getConsignManager().getActiveStep());
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0.3f));
				Assert.True(lRun.Until(() => lRun.Billon.getCutQuantity() == 1));
				Assert.IsType<WFHeadrigConsignStepCut>(lRun.Tool.getConsignManager().getActiveStep());
				Assert.Same(lLog, lRun.Billon.getGameObject());
				Assert.True(Bounds(lLog).max.z < 0f);
				Transform lScrap = GameObject.Find("Scraps").transform.GetChild(0);
				Assert.True(Bounds(lScrap.gameObject).min.z > 0f);
				Assert.InRange(lScrap.position.x, lLog.transform.position.x - 0.5f, lLog.transform.position.x + 0.5f);
				Assert.Equal(0, lRun.Tool.getManipulationErrorsCount());
				// Thrown off the blade, the scrap reaches the evacuation conveyor, which carries it away.
				float lX = lScrap.position.x;
				lRun.Run(30);
				Assert.True(lScrap.position.x > lX + 1f);
			}
		}

		[Fact]
		public void TheAutopilotsRunTheExerciseWithNoInputToItsEnd()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION", "AUTOPILOT_PROVISION=true", "AUTOPILOT_CLAWS=true", "AUTOPILOT_DISCHARGE_AREA=true",
				"AUTOPILOT_CART_MOVE=true", "AUTOPILOT_BLADE_GUIDE=true", "CONSIGN_FILTER=d300_02", "BILLON_STD_QUANTITY=1", "BILLON_HUMPBACK_QUANTITY=0", "+ACHIEVEMENT_RATE"))
			{
				Engine.FrameTime = 0.05f;
				// The first face of the consign: its slab and two boards, each pass set by the division; then the half turn is asked for.
				Assert.True(lRun.Until(() => lRun.Tool.getConsignManager().getActiveStep() is WFHeadrigConsignStepRotate, null, 4000));
				Assert.Equal(3, lRun.Billon.getCutQuantity());
				// The provision autopilot alone waits 7.5 s of the clock: the results went out at the start and 5 s later.
				Assert.True(lRun.Streamed >= 2);
				// The half turn on the rotator, the second face to its last board, which the claws let go of: the consign is done.
				Assert.True(lRun.Until(() => !lRun.Tool.getConsignManager().hasActiveStep(), null, 2000));
				Assert.Equal(6, lRun.Billon.getCutQuantity());
				// The caissons push the last board off the cart onto the evacuation conveyor, which carries it away: the exercise ends, with no error.
				MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
				for (int i = 0; i < 2000 && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING; i++) lResult = lRun.Run();
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lResult);
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.SUCCEED, lRun.Final.Status);
				Assert.Equal(0, lRun.Tool.getManipulationErrorsCount());
				JSONNode lScore = JSON.Parse(lRun.Final.toJsonString());
				Assert.Equal(95.8f, lScore["score"].AsFloat, 1);
			}
		}

		[Fact]
		public void TheAnalyzersScoreTheRun()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION", "+ACHIEVEMENT_RATE", "+BILLON_ORIENTATION", "+SAWING_OFF_DURATION", "BILLON_HUMPBACK_QUANTITY=0"))
			{
				// One manipulation error (the claws closed with no billon on the cart), then a cut at 60 cm/s, then the trainee leaves.
				lRun.Run(3);
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, 1));
				lRun.ClampPastTheSawLine();
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0.3f));
				Assert.True(lRun.Until(() => lRun.Billon.getCutQuantity() == 1));
				lRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, EX_MSG_LEAVE_BEFORE_END.BuildData());
				lRun.Run();
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				JSONNode lSensors = JSON.Parse(lRun.Final.toJsonString())["sensors"];
				var lScores = new System.Collections.Generic.Dictionary<string, float>();
				foreach (JSONNode lSensor in lSensors.AsArray) lScores[lSensor["tag"].Value.Substring(lSensor["tag"].Value.LastIndexOf('.') + 1)] = lSensor["result"].AsFloat;
				// One error where none is the target and ten score nothing: (11 - 2) / 11.
				Assert.Equal(81.8f, lScores["ERR_MANIP"], 1);
				Assert.Equal(100f, lScores["CART_SPEED"]);
				Assert.Equal(100f, lScores["BILLON_ORIENTATION"]);
				Assert.Equal(100f, lScores["SAWING_OFF_DURATION"]);
				// No billon went through its consign.
				Assert.Equal(0f, lScores["ACHIEVEMENT_RATE"]);
			}
		}

		static Bounds Bounds(GameObject pObject) { return pObject.GetComponent<Renderer>().bounds; }
	}
}
