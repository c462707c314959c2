/*
 * Checks the sawmill settings panel: language cycling, rebinding a control, choosing between
 * simultaneous inputs, three-step pedal calibration and swapping the two screens. Each test opens
 * the panel with the settings button and changes one setting through UI clicks and simulated axis
 * values. Where persistence is checked, lGame.Launch restarts the game within the same test, and
 * the asserts read the restarted scene, so a setting must be saved before the restart to pass.
 */
using Quarevo.Localization;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Samples.RebindUI;
using Xunit;
using static FactoryTests.SawmillGame;

namespace FactoryTests
{
	/// <summary>The sawmill game's settings: language, input rebinding and calibration, the screens' order; each kept for the next start.</summary>
	public class SettingsTests
	{
		[Fact]
		public void LanguagesWrapAroundTheTextsAndFlagFollowAndTheChoiceIsKept()
		{
			using (var lGame = new SawmillGame())
			{
				Do(() => Shown("SettingsPanel"), "click SettingsButton");
				Assert.Equal("English", Text("LanguageName"));
				// Going back from English lands on Deutsch, and two steps forward pass through
				// English to Français, so the list wraps at both ends. The flag sprite and every
				// localised text change with it.
				Do(() => Text("LanguageName") == "Deutsch", "click PreviousLanguageButton");
				Assert.Equal("de", Sprite("Flag"));
				Assert.Equal("Einstellungen", Text("SettingsPanel/Title"));
				Do(() => Text("LanguageName") == "English", "click NextLanguageButton");
				Do(() => Text("LanguageName") == "Français", "click NextLanguageButton");
				Assert.Equal("fr", Sprite("Flag"));

				// Launch starts the game again; the chosen language is read back from PlayerPrefs,
				// stored as the int value of the Language enum.
				lGame.Launch();
				Assert.Equal((int)Language.fr, PlayerPrefs.GetInt("Language"));
				Assert.Equal("Scierie", Text("SelectionScreen/Title"));
				// Enabled before the saved language is read: it shows the value once the file is read.
				Assert.Equal("Déligneuse", Text("SlabberButton/Text"));
			}
		}

		[Fact]
		public void ARebindIsKeptForTheNextStart()
		{
			using (var lGame = new SawmillGame())
			{
				Do(() => Shown("SettingsPanel"), "click SettingsButton");
				Do(() => Shown("WaitForInput"), "click RebindLeftButton");
				// While WaitForInput is shown, moving the joystick's x axis becomes the left
				// binding, and the prompt closes once it is taken.
				Do(() => Text("RebindLeft/Binding") == "/Joystick/x", "axis Joystick/x 1");
				Assert.False(Shown("WaitForInput"));

				lGame.Launch();
				// After the restart the same axis value moves the cart by -0.5, which shows the
				// saved rebind was applied to the left control.
				Do(() => InputsManager.Instance.GetCartTranslationDelta() == -0.5f, "axis Joystick/x 1");
			}
		}

		[Fact]
		public void WhenTwoControlsMoveThePlayerPicksOne()
		{
			using (new SawmillGame())
			{
				Do(() => Shown("SettingsPanel"), "click SettingsButton");
				Do(() => Shown("WaitForInput"), "click RebindRightButton");
				// Two axes moving during one wait are not bound directly; a popup lists both as
				// candidates for the player to choose from.
				Do(() => Shown("PopupMultipleInputs"), "axis Joystick/x 1", "axis Joystick/y 1");
				Assert.Equal(2, GameObject.Find("Candidates").transform.childCount);
				// Picking a candidate closes the popup, and here the binding becomes the x axis.
				Do(() => !Shown("PopupMultipleInputs"), "click Candidate(Clone)");
				Assert.Equal("/Joystick/x", Text("RebindRight/Binding"));
			}
		}

		[Fact]
		public void CalibrationTakesTheRestAndFullValuesInThreeSteps()
		{
			using (new SawmillGame())
			{
				Do(() => Shown("SettingsPanel"), "click SettingsButton");
				Do(() => Shown("Calibration"), "click CalibrateLeftButton");
				// Calibration has three steps shown by sprites; only the rest step is in progress
				// at first.
				Assert.Equal(new[] { "InProgress", "NotDone", "NotDone" }, new[] { Sprite("InitStep"), Sprite("MaxStep"), Sprite("ValidationStep") });
				Assert.Equal("Leave the pedal at rest, then confirm.", Text("Calibration/Text"));
				// Confirming at rest and pushing the pedal to 0.8 starts the max step; releasing
				// it to 0 reaches validation.
				Do(() => Sprite("MaxStep") == "InProgress", "click CalibrationConfirmButton", "axis Joystick/z 0.8");
				Do(() => Sprite("ValidationStep") == "InProgress", "axis Joystick/z 0");
				// The action is taken from RebindActionUI's private _action field; its first
				// binding carries the calibration as an override processor.
				var lLeft = Field<InputActionReference>(GameObject.Find("RebindLeft").GetComponent<RebindActionUI>(), "_action").action;
				// With Unity's normalize processor this maps the pedal's travel from 0 to 0.8 onto
				// the full range, with the midpoint 0.4 as zero.
				Assert.Equal("normalize(min=0,max=0.8,zero=0.4)", lLeft.bindings[0].overrideProcessors);
				Do(() => !Shown("Calibration"), "click CalibrationConfirmButton");
			}
		}

		[Fact]
		public void TheSwappedScreenOrderIsKeptForTheNextStart()
		{
			using (var lGame = new SawmillGame())
			{
				Do(() => Shown("SettingsPanel"), "click SettingsButton");
				// The swap moves ScenarioUI to sibling index 1; after the restart it is still
				// there, with DivideUI at 0.
				Do(() => GameObject.Find("ScenarioUI").transform.GetSiblingIndex() == 1, "click SwapScreensButton");
				lGame.Launch();
				Assert.Equal(1, GameObject.Find("ScenarioUI").transform.GetSiblingIndex());
				Assert.Equal(0, GameObject.Find("DivideUI").transform.GetSiblingIndex());
			}
		}
	}
}
