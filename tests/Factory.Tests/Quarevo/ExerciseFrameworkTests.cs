using System.Collections.Generic;
using Quarevo.Exercise;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The exercise framework of Quarevo.Exercise, run through a station of two steps built as the
	/// trainer's stations are: steps follow each other on EX_MSG_STEP_ENDED, a received message
	/// waits in the current step, a fatal error ends the run as failed.
	/// </summary>
	public class ExerciseFrameworkTests
	{
		// A message of the interface that the current step answers by ending
		const int C_MSG_DONE = 100;
		// A message of the interface that the current step answers with a fatal error
		const int C_MSG_BREAK = 101;

		class TrialTool : MbExerciseTool
		{
			public bool mIsDestroyed;

			public TrialTool() : base("trial") { }

			public override bool isValid() { return true; }

			public override void destroy() { mIsDestroyed = true; }
		}

		class TrialContext : MbExerciseContext<TrialTool>
		{
			public List<string> mLog = new List<string>();

			public TrialContext(MbExerciseVariation pExercise) : base(pExercise, new TrialTool(), true) { }

			public override void sendMessage(int pMessageId, JSONNode pMessageData) { mLog.Add("sent " + pMessageId); }
		}

		class TrialStep : MbExerciseStep<TrialContext, TrialTool>
		{
			string mName;

			public TrialStep(string pName) { mName = pName; }

			public override void onEnter(TrialContext pContext) { pContext.mLog.Add("enter " + mName + " " + pContext.getCurrentStepNumber() + "/" + pContext.getStepsCount()); }

			public override void onUpdate(TrialContext pContext)
			{
				if (popMessage(C_MSG_DONE) != null) addMessageToSend(EX_MSG_STEP_ENDED.ID, null);
				if (hasMessage(C_MSG_BREAK)) addMessageToSend(EX_MSG_FATAL_ERROR.ID, EX_MSG_FATAL_ERROR.BuildData((string)popMessage(C_MSG_BREAK)["CAUSE"]));
			}

			public override void onLeave(TrialContext pContext) { pContext.mLog.Add("leave " + mName); }
		}

		class TrialExercise : MbExercise<TrialContext, TrialStep, TrialTool>
		{
			public TrialExercise(TrialContext pContext) : base(pContext) { }

			public override void initializeAfterCreation() { getContext().mLog.Add("initialize"); }

			protected override List<TrialStep> buildSteps(TrialContext pContext)
			{
				return new List<TrialStep> { new TrialStep("A"), new TrialStep("B") };
			}
		}

		static TrialExercise BuildExercise()
		{
			return new TrialExercise(new TrialContext(MbJsonable.ParseString<MbExerciseVariation>("{\"successThreshold\": 0}")));
		}

		[Fact]
		public void StepsFollowOnStepEndedAndTheRunSucceedsAfterTheLast()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				TrialExercise lExercise = BuildExercise();
				List<string> lLog = lExercise.getContext().mLog;

				Assert.Equal(MbExerciseUpdateResult.EXERCISE_RUNNING, lExercise.update());
				lExercise.receiveMessage(C_MSG_DONE, new JSONClass());
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_RUNNING, lExercise.update());
				Assert.Equal(new[] { "initialize", "enter A 1/2", "sent 1", "leave A", "enter B 2/2" }, lLog);

				lExercise.receiveMessage(C_MSG_DONE, new JSONClass());
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lExercise.update());
				Assert.Equal(new[] { "sent 1", "leave B" }, lLog.GetRange(5, lLog.Count - 5));
				Assert.Equal(MbScoreStatus.SUCCEED, lExercise.getResults().Status);
				Assert.True(lExercise.getContext().getTool().mIsDestroyed);
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lExercise.update());
			}
		}

		[Fact]
		public void AFatalErrorStopsTheStepsAndItsAcknowledgementEndsTheRunAsFailedWithItsCause()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				TrialExercise lExercise = BuildExercise();
				List<string> lLog = lExercise.getContext().mLog;
				JSONClass lData = new JSONClass();
				lData.Add("CAUSE", new JSONData("WF_RC_WRONG_CUT_DIRECTION"));

				lExercise.update();
				lExercise.receiveMessage(C_MSG_BREAK, lData);
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_RUNNING, lExercise.update());
				lExercise.receiveMessage(C_MSG_DONE, null);
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_RUNNING, lExercise.update());
				lExercise.receiveMessage(EX_MSG_FATAL_ERROR.ID, null);

				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lExercise.update());
				Assert.Equal(new[] { "initialize", "enter A 1/2", "sent 2", "leave A" }, lLog);
				Assert.Equal(MbScoreStatus.FAILURE_FATAL, lExercise.getResults().Status);
				Assert.Equal("WF_RC_WRONG_CUT_DIRECTION", lExercise.getResults().FailureCode);
				Assert.True(lExercise.getContext().getTool().mIsDestroyed);
			}
		}

		[Fact]
		public void LeavingBeforeTheEndAbortsTheRun()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				TrialExercise lExercise = BuildExercise();

				lExercise.update();
				lExercise.receiveMessage(EX_MSG_LEAVE_BEFORE_END.ID, EX_MSG_LEAVE_BEFORE_END.BuildData());

				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lExercise.update());
				Assert.Equal("leave A", lExercise.getContext().mLog[2]);
				Assert.Equal(MbScoreStatus.FAILURE_ABORTED, lExercise.getResults().Status);
			}
		}
	}
}
