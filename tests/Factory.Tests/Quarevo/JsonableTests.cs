/*
 * Checks typed JSON objects on a round trip through the network message format. OverTheLink builds
 * a message, serializes it, and builds a new MbNetworkMessage from that text, just as a receiver
 * would. The test parses an MbExercise and makes its STEP2 variation. It passes the variation
 * through NET_MSG_ENTER_SIMULATION and checks which fields come from the exercise and which from
 * the step. It then scores the variation, sends the score through NET_MSG_LEAVE_SIMULATION, and
 * checks what arrives.
 */
using Factory.Network;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.Vulcan.Object;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// Typed JSON objects as the trainer sends them over its link: an exercise step from the
	/// server's cursus goes to the simulation (NET_MSG_ENTER_SIMULATION), its score comes back
	/// (NET_MSG_LEAVE_SIMULATION), each written to JSON and read back on the other side.
	/// </summary>
	public class JsonableTests
	{
		private static MbNetworkMessage OverTheLink(int pId, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> pData)
		{
			return new MbNetworkMessage(MbNetworkMessage.BuildMessage(pId, pData).serialize());
		}

		[Fact]
		public void AnExerciseStepGoesToTheSimulationAndItsScoreComesBack()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				// Single quotes keep the literal readable and are all swapped for double quotes,
				// so no value in it may contain an apostrophe.
				MbExercise lExercise = MbJsonable.ParseString<MbExercise>((
					"{'id':'7','tag':'HEADRIG_1','difficulty':'EXPERT','maxDuration':600,'successThreshold':70,'status':'TODO'," +
					"'sensors':[{'tag':'SPEED','coef':2,'max':1.5},{'tag':'CUT'}]," +
					"'levels':[{'id':'s2','tag':'STEP2','sensors':[{'tag':'SPEED'}],'status':'SUCCEED'}]," +
					"'domain':{'tag':'SAW'},'pathExerciseOrder':'3','moduleName':{'name':'Headrig'}}").Replace('\'', '"'));

				MbExerciseVariation lExercised = null;
				NET_MSG_ENTER_SIMULATION.ExtractData(OverTheLink(NET_MSG_ENTER_SIMULATION.ID,
					NET_MSG_ENTER_SIMULATION.BuildData(MbExerciseVariation.Create(lExercise, "STEP2"))), ref lExercised);

				Assert.Equal("7", lExercised.Id);
				Assert.Equal(MbExerciseLevel.EXPERT, lExercised.Level);
				Assert.Equal(600, lExercised.MaxDuration);
				Assert.Equal("STEP2", lExercised.ExerciseStepUId);
				Assert.Equal("s2", lExercised.ExerciseStepId);
				Assert.Equal(MbProgressionStatus.SUCCEED, lExercised.Status);
				// Only SPEED remains, because the step's sensor list names only SPEED. Its coef 2
				// and max 1.5 match the exercise's SPEED entry, since the step's own entry gives
				// only a tag.
				MbLearningVar lSpeed = Assert.Single(lExercised.LearningVars.Values);
				Assert.Equal("SPEED", lSpeed.UId);
				Assert.Equal(2f, lSpeed.Coef);
				Assert.Equal(1.5f, lSpeed.Max);
				Assert.False(lExercised.Steps.isDefined());
				Assert.Equal("SAW", lExercised.Domain.UId);
				// pathExerciseOrder arrives as the string '3' and is read as the number 3.
				Assert.Equal(3, lExercised.Order);
				Assert.Equal("Headrig", lExercised.Module["name"].Value);

				MbScore lScore = new MbScore(true);
				lScore.begin(lExercised);
				// The variation has a single learning variable, so setting its score to 80 is what
				// gives the overall score of 80 checked below. The threshold passed next is the 70
				// from successThreshold.
				lScore.Sampling.LearningVarSamplingSet[0].Score = 80;
				lScore.finished(MbScoreStatus.SUCCEED, lExercised.SuccessThreshold);
				MbScore lResult = null;
				NET_MSG_LEAVE_SIMULATION.ExtractData(OverTheLink(NET_MSG_LEAVE_SIMULATION.ID, NET_MSG_LEAVE_SIMULATION.BuildData(lScore)), ref lResult);

				Assert.Equal(80f, lResult.Score);
				Assert.Equal(MbScoreStatus.SUCCEED, lResult.Status);
				Assert.Equal("7", lResult.ExerciseId);
				Assert.Equal("s2", lResult.ExerciseStepId);
				// The order comes back as the string "3", not the number.
				Assert.Equal("3", lResult.PathExerciseOrder);
				Assert.Equal("SPEED", lResult.LearningVars[0].UId);
				Assert.Equal(80f, lResult.LearningVars[0].Score);
			}
		}
	}
}
