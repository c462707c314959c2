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
				Assert.Equal(new Vector3(-3f, 1.05f, 0.45f), lRun.Tool.getProcessedBillon().getGameObject().transform.position);
				Assert.True(lRun.Got(EX_MSG_UPDATE_DEVICE_BINDINGS.ID));
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Streamed > 0; }));

				lRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, null);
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
				"AUTOPILOT_CART_MOVE=true", "AUTOPILOT_BLADE_GUIDE=true", "CONSIGN_FILTER=d400_01", "BILLON_STD_QUANTITY=0", "BILLON_HUMPBACK_QUANTITY=1", "+ACHIEVEMENT_RATE"))
			{
				Engine.FrameTime = 0.05f;
				// A humpback log, dropped onto the cart and turned there a quarter to its hump; the first face of the consign: its slab and two
				// boards, each pass set by the division; then the half turn is asked for.
				Assert.True(lRun.Until(() => lRun.Tool.getConsignManager().getActiveStep() is WFHeadrigConsignStepRotate, null, 4000));
				Assert.Equal(3, lRun.Billon.getCutQuantity());
				// The provision autopilot alone waits 7.5 s of the clock: the results went out at the start and 5 s later.
				Assert.True(lRun.Streamed >= 2);
				// The half turn on the rotator, the second face, the quarter turn to the 220 mm rest, the third face, the half turn, the last face
				// to its last board, which the claws let go of: the consign is done.
				Assert.True(lRun.Until(() => !lRun.Tool.getConsignManager().hasActiveStep(), null, 4000));
				Assert.Equal(15, lRun.Billon.getCutQuantity());
				// The caissons push the last board off the cart onto the evacuation conveyor, which carries it away: the exercise ends, with no error.
				MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
				for (int i = 0; i < 2000 && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING; i++) lResult = lRun.Run();
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lResult);
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.SUCCEED, lRun.Final.Status);
				Assert.Equal(0, lRun.Tool.getManipulationErrorsCount());
				JSONNode lScore = JSON.Parse(lRun.Final.toJsonString());
				Assert.Equal(98.5f, lScore["score"].AsFloat, 1);
			}
		}

		[Fact]
		public void TheOperatorRunsAConsignByTheBindingsToItsEnd()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION", "CONSIGN_FILTER=d300_01", "BILLON_STD_QUANTITY=1", "BILLON_HUMPBACK_QUANTITY=0"))
			{
				// The operator brings the log, clamps it and sets its slab past the saw line; then each frame does what the autopilots would do, by the
				// right joystick (cart, caissons, claws, shift), the left one (rotation) and the keypad (programs, discharge zones): a button pressed
				// once, then time for it to act.
				lRun.ClampPastTheSawLine();
				WFHeadrigTool lTool = lRun.Tool;
				bool lBack = false;
				int lTyped = 0, lWait = 0;
				string lLast = null, lZone = "L2_C9";
				// By the cuts done: the first face floats 15 from its slab; the second is fixed from the caissons to 200 (the quarter turn's rest) and 15;
				// the third, turned, to 250 and 15, the last to 200 and 15, its 200 board the avive pushed off.
				string[] lPrograms = { null, "L1_C1 L1_C5 L2_C3", "L1_C2 L2_C1 L2_C1 L2_C2 L1_C1 L1_C5 L2_C5", null, "L1_C2 L1_C5 L2_C1 L2_C2 L1_C1 L1_C5 L2_C5", null, "L1_C2 L2_C1 L2_C1 L2_C2 L1_C1 L1_C5 L2_C5" };
				MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
				for (int i = 0; i < 8000 && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING; i++)
				{
					WFHeadrigBillon lBillon = lRun.Billon;
					WFHeadrigConsignStep lStep = lTool.getConsignManager().hasActiveStep() ? lTool.getConsignManager().getActiveStep() : null;
					bool lAtStart = lTool.Cart.Animation.isAtStart(), lOriented = Factory.WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError());
					float lRH = 0f, lRV = lAtStart ? 0f : -0.6f, lLH = 0f;
					int lRB = 0, lLB = 0;
					// The zone of the piece that the step cuts or pushes off (slab: trash, flacheux: F, avive: A), chosen with the cart at its start,
					// before the pass or before the claws let the last board go.
					string lPiece = lStep == null ? lZone : lStep.getCutType() == WFCutContext.CC_DOSSE ? "L2_C9" : lStep.getCutType() == WFCutContext.CC_FLACHEUX ? "L2_C7" : "L2_C8";
					if (lStep != null && !lStep.isRotationOnly() && lPiece != lZone && lAtStart) { lRun.Input(HeadrigRun.Key("DIV_UI_" + lPiece, 1)); lRun.Run(); lZone = lPiece; }
					if (lBillon.isLocked() && lStep != null && lOriented && !lStep.isEvacuation() && !lStep.isRotationOnly())
					{
						if (lTyped <= lBillon.getCutQuantity() && lBillon.getCutQuantity() < lPrograms.Length && lAtStart)
						{
							if (lPrograms[lBillon.getCutQuantity()] != null)
								foreach (string lKey in lPrograms[lBillon.getCutQuantity()].Split(' ')) { lRun.Input(HeadrigRun.Key("DIV_UI_" + lKey, lKey[1] - '1')); lRun.Run(); }
							lTyped = lBillon.getCutQuantity() + 1;
						}
						// A pass: through the blade, the caissons shifted, back to the start, the division sets the next one.
						if (lBillon.isAfterBlade() && !lBillon.isOverOrFrontOfBlade()) { if (lTool.isCaissonShifted()) lBack = true; else lRB = 1 << 12; }
						if (lBack && lAtStart) lBack = false;
						if (!lBack && (lBillon.getCutQuantity() == 0 || lTool.getDivisionProgram().isApplyed())) lRV = 0.3f;
					}
					else if (lBillon.isLocked())
					{
						// The last cut of a face or of the consign: shifted, back, the caissons to their start for a turn, the claws open.
						if (lBillon.isAfterBlade() && !lBillon.isOverOrFrontOfBlade()) lRB = lTool.isCaissonShifted() ? 0 : 1 << 12;
						else if (!lOriented && !lTool.Claw1Caisson.Animation.isAtStart()) lRH = -1f;
						else if (lAtStart && lTool.Cart.Animation.getSpeed() == 0f) lRB = 1;
					}
					// The caissons push the last board off the cart; the log turned on the rotator; turned, the caissons come off their start to it (a log
					// turned a quarter into them is pushed back against them) and it is clamped again.
					else if (lStep == null || lStep.isEvacuation()) lRH = lAtStart ? 1f : 0f;
					else if (!lOriented)
					{
						if (lTool.isRotateMecaDown()) lLB = 1;
						else
						{
							if (lBillon.getState().CollideCartRotateClaws && lBillon.getState().CollideCartCaissons) lLB = 1 << 6;
							else if (!lBillon.getState().CollideCartRotateClaws && lTool.RotateLock1.Animation.isAtStart() && (lTool.Claw1Caisson.Animation.getPosition() > 0.15f || lBillon.getRotatingTime() > 2000)) lLB = 1 << 3;
							lLH = lTool.getBillonOrientationError() <= 180f ? -1f : 1f;
						}
					}
					else if (!lTool.isRotateMecaDown()) lLB = 1;
					else if (!lTool.RotateLock1.Animation.isAtStart()) lLB = 1 << 6;
					else if (lStep.isLastClaw() == lTool.mCartCaissonController.isClawsHorizontalPosStrong()) lRB = 1 << 3;
					else if (!lBillon.getState().CollideCartCaissons || lTool.Claw1Caisson.Animation.isAtStart()) lRH = 1f;
					else lRB = 1;
					if (lWait-- > 0) lRB = lLB = 0;
					else if (lRB + lLB > 0) lWait = 10;
					// The caissons and the rotation move by a step each cache: the cache goes each frame while they are pushed, else when it changes.
					string lCache = HeadrigRun.Joy("RIGHT_JOY", lRH, lRV, lRB).Replace("]}", ",") + HeadrigRun.Joy("LEFT_JOY", lLH, 0f, lLB).Substring(9);
					if (lCache != lLast || lRH != 0f || lLH != 0f) lRun.Input(lCache);
					lLast = lCache;
					lResult = lRun.Run();
				}
				Assert.Equal(8, lRun.Billon.getCutQuantity());
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lResult);
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.SUCCEED, lRun.Final.Status);
				Assert.Equal(0, lRun.Tool.getManipulationErrorsCount());
				Assert.Equal(100f, JSON.Parse(lRun.Final.toJsonString())["score"].AsFloat, 1);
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
				lRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, null);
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
