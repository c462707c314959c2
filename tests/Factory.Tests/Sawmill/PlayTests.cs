/*
 * Plays the sawmill game from its first scene, with one SawmillGame opened in a using block per
 * test so each test is torn down when it ends. The statically imported SawmillGame helpers find
 * scene objects, read UI texts and private fields by reflection, and drive input. Do is given a
 * condition together with the inputs (clicks, axes or cart motions) that should make it true. The
 * tests cover cutting a full round of logs, a refused slabber, the two ways a scenario is
 * interrupted, and restart and retry, which reload scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static FactoryTests.SawmillGame;

namespace FactoryTests
{
	/// <summary>The sawmill game played from its start: boot, cutting the logs, errors, restart and retry.</summary>
	public class PlayTests
	{
		[Fact]
		public void Scene0LoadsScene1WhereTheSelectionScreenShowsWithAmbientSound()
		{
			using (new SawmillGame())
			{
				// Both build indices being loaded at once shows that scene 1 is added beside scene
				// 0 rather than replacing it.
				Assert.True(SceneManager.GetSceneByBuildIndex(0).isLoaded && SceneManager.GetSceneByBuildIndex(1).isLoaded);
				Assert.Equal("Sawmill", Text("SelectionScreen/Title"));
				// m_SourceAmbiant is a private field of AudioManager, read by its name as spelled.
				var lAmbiant = Field<AudioSource>(Find<AudioManager>(), "m_SourceAmbiant");
				Assert.True(lAmbiant.isPlaying && lAmbiant.loop);
			}
		}

		[Fact]
		public void EachPassCutsAPlankTheLogTurnsTheNextLogComesAndTheResultShowsTheCuts()
		{
			using (new SawmillGame())
			{
				var lLog = Find<CuttableWoodLog>();
				StartScenario();
				Assert.True(Shown("Log"));
				// One pass yields one cut. The log's cut counter then reads 2, the clone Part1 is
				// shown but Part0 is not, and the log has turned to 90 degrees about X.
				Pass(true);
				Assert.Equal(1f, Find<ExerciseController>().GetCutNbr());
				Assert.Equal(2, lLog.cut);
				Assert.True(Shown("Part1(Clone)") && !Shown("Part0(Clone)"));
				Assert.True(Quaternion.Angle(Quaternion.Euler(90f, 0f, 0f), lLog.transform.localRotation) < 0.1f);
				// Three more passes finish the first log after four cuts. The next log arrives
				// with its cut counter back at 0, and four further passes finish it.
				for (int i = 1; i < 4; i++) Pass(true);
				Do(() => Shown("Log") && lLog.cut == 0);
				for (int i = 0; i < 4; i++) Pass(true);
				Do(() => Shown("ResultScreen"));
				Assert.Equal("Well done!", Text("ResultTitle"));
				// Eight cuts over the two logs equals the target of 8. StartsWith is used because
				// the result text goes on past its first line.
				Assert.StartsWith("Cuts: 8 (target 8, at most 16)\n", Text("ResultText"));
			}
		}

		[Fact]
		public void EngagingTheSlabberBeforeTheClawsHoldTheLogCountsAnErrorWithWarningAndSound()
		{
			using (new SawmillGame())
			{
				// The slabber is clicked right after the scenario starts, before the claws hold
				// the log.
				Do(() => Shown("ScenarioScreen"), "click StartButton");
				Do(() => Text("ErrorCount") == "Errors: 1 / 3", "click SlabberButton");
				// The click is refused, so the slabber stays disengaged while the error counter,
				// the error sound and the red vignette's blink coroutine all start.
				Assert.False(Find<SawmillController>().slabberEngaged);
				Assert.True(Field<AudioSource>(Find<AudioManager>(), "m_SourceError").isPlaying);
				Assert.NotNull(Field<Coroutine>(Find<RedVignetteEffect>(), "blinkCoroutine"));
			}
		}

		[Fact]
		public void ChangingDirectionInTheSawInterruptsTheScenario()
		{
			using (new SawmillGame())
			{
				StartScenario();
				EngageSlabber();
				// Moving forward until the direction-control coroutine exists puts the cart in the
				// saw; going back from there changes direction inside it.
				Do(() => Field<Coroutine>(Find<ExerciseController>(), "_controlDirectionRoutine") != null, Forward);
				Do(() => Shown("ResultScreen"), Back);
				Assert.Equal("Scenario interrupted", Text("ResultTitle"));
			}
		}

		[Fact]
		public void MeetingTheSawWhileGoingBackInterruptsTheScenario()
		{
			using (new SawmillGame())
			{
				StartScenario();
				// Driving the cart to its end stop with the slabber disengaged cuts nothing. After
				// engaging the slabber, going back runs the log into the saw.
				Do(() => Cart == 1f, Forward);
				Assert.Equal(0f, Find<ExerciseController>().GetCutNbr());
				EngageSlabber();
				Do(() => Shown("ResultScreen"), Back);
				Assert.Equal("Scenario interrupted", Text("ResultTitle"));
			}
		}

		[Fact]
		public void RestartReloadsScene1ToTheSelectionScreenAndRetryStartsAgain()
		{
			using (new SawmillGame())
			{
				// The GameManager instance is captured so that, after the reload, the test can
				// check it survived and was not duplicated.
				var lGame = GameManager.instance;
				var lFirst = Find<SawmillController>();
				StartScenario();
				// A different SawmillController marks that scene 1 was reloaded, not merely
				// switched back to the selection screen.
				Do(() => Shown("SelectionScreen") && Find<SawmillController>() != lFirst, "click RestartButton");
				Assert.Same(lGame, GameManager.instance);
				Assert.Single(Object.FindObjectsOfType<GameManager>());

				StartScenario();
				Do(() => Cart == 1f, Forward);
				EngageSlabber();
				Do(() => Shown("ResultScreen"), Back);
				var lSecond = Find<SawmillController>();
				// Retry reloads again but lands on the scenario screen. The claws gripping the log
				// show that the scenario runs anew.
				Do(() => Shown("ScenarioScreen") && Find<SawmillController>() != lSecond, "click RetryButton");
				Do(() => Find<SawmillController>().clawsHitLog);
			}
		}
	}
}
