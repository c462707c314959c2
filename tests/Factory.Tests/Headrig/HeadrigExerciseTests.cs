using System.Threading;
using Factory.Exercise;
using Quarevo.Exercise;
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
				// The first billon waits at the spawn point, above the provision conveyor; the page and the bindings went out.
				Assert.Equal(new Vector3(-3f, 0.3f, 3f), lRun.Tool.getProcessedBillon().getGameObject().transform.position);
				Assert.True(lRun.Got(EX_MSG_UPDATE_DEVICE_BINDINGS.ID));
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Streamed > 0; }));

				lRun.Exercise.receiveMessage(EX_MSG_LEAVE_BEFORE_END.ID, EX_MSG_LEAVE_BEFORE_END.BuildData());
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lRun.Run());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.FAILURE_ABORTED, lRun.Final.Status);
				Assert.Contains("_LEARNING_VARS_.CART_SPEED", lRun.Final.toJsonString());
				var lStream = (Thread)Engine.Get(lRun.Exercise, "mSendResultsThread");
				Assert.True(lStream.Join(2000));
			}
		}
	}
}
