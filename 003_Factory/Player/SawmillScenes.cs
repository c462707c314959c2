// The sawmill game's scenes, as the editor would have saved them. Scene 0 holds the GameLauncher,
// which loads scene 1: the sounds, the inputs, the localization, the sawing line (a cart that
// carries the head, its claws and the log past the slabber and the saw; the half-moon that brings
// the next log to the fork) and, under the GameManager that stays across reloads, the screens.
// Along the line x is the cart's travel (the saw at x = 8), z the head's (toward the saw), y up.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Quarevo.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Samples.RebindUI;
using UnityEngine.UI;
using Clip = UnityEngine.RuntimeAnimatorController.PlaceholderClip;

namespace FactoryPlayer
{
    public static partial class Scenes
    {
        /// <summary>The sawmill game: scene 0 holds the GameLauncher, which loads scene 1. The assets that the scenes share are made once.</summary>
        public static string RegisterSawmill()
        {
            // The input asset, the three action references and the language database are made once
            // here. The scene 1 delegate below captures them, so every load of scene 1 reuses
            // these same instances.
            var lInputs = ScriptableObject.CreateInstance<InputActionAsset>();
            var lMap = lInputs.AddActionMap("Sawmill");
            // The two cart actions read the joystick axes z and rz with the default action type;
            // only Settings is declared as a button, bound to Escape.
            var lLeft = InputActionReference.Create(lMap.AddAction("TranslateCartLeft", binding: "<Joystick>/z"));
            var lRight = InputActionReference.Create(lMap.AddAction("TranslateCartRight", binding: "<Joystick>/rz"));
            var lSettings = InputActionReference.Create(lMap.AddAction("Settings", InputActionType.Button, "<Keyboard>/escape"));
            var lLanguages = ScriptableObject.CreateInstance<LanguageDatabase>();
            // Each entry's FileName is the enum name (en, fr, de), and its icon loads from Icons/
            // plus that same name, so the files and sprites must carry those names.
            foreach (var (lLanguage, lName) in new[] { (Language.en, "English"), (Language.fr, "Français"), (Language.de, "Deutsch") })
                lLanguages.languages.Add(new LanguageDatabase.LanguageData { LanguageEnum = lLanguage, DisplayName = lName, FileName = lLanguage.ToString(), Icon = Resources.Load<Sprite>("Icons/" + lLanguage) });

            Engine.RegisterScene(0, "Launcher", () => new GameObject("GameLauncher").AddComponent<GameLauncher>());
            Engine.RegisterScene(1, "Sawmill", () =>
            {
                // Camera.main looks up the MainCamera tag in Unity.
                new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
                Fields(new GameObject("Localization").AddComponent<Localization>(), "m_LanguageDatabase", lLanguages);
                new GameObject("EventSystem", typeof(EventSystem));
                BuildAudio();
                // Fields returns the component it filled, which is how the InputsManager stays at
                // hand to host SaveAndLoadCustomInputBindings on the same object; its dead zone is
                // 0.1.
                var lInputsManager = Fields(new GameObject("InputsManager").AddComponent<InputsManager>(), "_deadzone", 0.1f, "_translateCartLeft", lLeft, "_translateCartRight", lRight);
                Fields(lInputsManager.gameObject.AddComponent<SaveAndLoadCustomInputBindings>(), "_inputActionAsset", lInputs);
                BuildSawingLine();
                BuildScreens(lLeft, lRight, lSettings);

                // Kept inactive in the scene: the project's test objects, and MultiDisplay, which quits a player that has fewer than three displays.
                var lTests = new GameObject("TestObjects");
                // The object is deactivated before any child is added, so in Unity none of these
                // components gets Awake, Start or Update while the parent stays inactive.
                lTests.SetActive(false);
                Child(lTests, "ChargeTest").AddComponent<ChargeTest>();
                Fields(Child(lTests, "InputButton").AddComponent<InputButtonInteractiveObject>(), "_actionButton", lSettings);
                // The left action feeds both _absoluteAxis and _leftAxis.
                Fields(Child(lTests, "InputMovable").AddComponent<InputMovableObject>(), "_absoluteAxis", lLeft, "_leftAxis", lLeft, "_rightAxis", lRight);
                Child(lTests, "MultiDisplay").AddComponent<MultiDisplay>();
            });
            // Returns the name registered for scene 0, so a caller can load the launcher by that
            // name.
            return "Launcher";
        }

        private static void BuildAudio()
        {
            var lAudio = new GameObject("AudioManager").AddComponent<AudioManager>();
            // Each of the eight sources sits on its own child named after it and goes into
            // m_Source plus that name, for example m_SourceSaw.
            foreach (var lSource in new[] { "Cart", "Rotate", "Claws", "Saw", "Slabber", "Ambiant", "Error", "Machine" })
                Fields(lAudio, "m_Source" + lSource, Child(lAudio.gameObject, lSource).AddComponent<AudioSource>());
            // Every clip is 22050 samples of one channel at 44100 Hz, so each lasts 22050 / 44100
            // = 0.5 seconds; it goes into the field m_ plus the clip name.
            foreach (var lClip in new[] { "Ambiant", "SawCut", "Error", "Claws", "CartBegin", "CartLoop", "CartEnd", "RotateBegin", "RotateLoop", "RotateEnd", "MachineBegin", "MachineLoop", "MachineEnd" })
                Fields(lAudio, "m_" + lClip, AudioClip.Create(lClip, 22050, 1, 44100, false));
        }

        private static void BuildSawingLine()
        {
            // The exercise comes first in the scene: its handler of a finished log asks for the next one
            // before the sawmill's handler marks the cart empty, so the head stays back until the log comes.
            var lExercise = new GameObject("Exercise");
            var lSawmill = new GameObject("Sawmill").AddComponent<SawmillController>();
            var lLine = lSawmill.gameObject;
            var lCart = Child(lLine, "Cart");
            // The cart's clip drives it toward x = 14, six units beyond the saw at x = 8. The head
            // rides on the cart and the log on the head, so both travel with it.
            var lCartAnimator = Animate(lCart, new Clip { parameter = "CartPos", toPosition = new Vector3(14f, 0f, 0f) });
            var lHead = Child(lCart, "Head");
            // HeadPos moves the head toward z = 2, the z of the saw, the slabber trigger and the
            // outfeed centre. The Claw clip reaches the Claws child by path and lowers it from y =
            // 3, where Child places it, to y = 0.5, the log's height on the head.
            var lHeadAnimator = Animate(lHead, new Clip { parameter = "HeadPos", toPosition = new Vector3(0f, 0f, 2f) },
                new Clip { parameter = "Claw", path = "Claws", fromPosition = new Vector3(0f, 3f, 0f), toPosition = new Vector3(0f, 0.5f, 0f) });
            // The claws' trigger box, 1 by 0.5 by 2, moves with them.
            Box(Child(lHead, "Claws", 0f, 3f), 1f, 0.5f, 2f, true).gameObject.AddComponent<TriggerClaws>();

            // The log: one collider for the whole log, nine parts that the cuts release as planks.
            var lLog = Child(lHead, "Log", 0f, 0.5f);
            lLog.tag = "Wood";
            // Kinematic, so the log follows the head's transform instead of falling or being
            // pushed by physics.
            lLog.AddComponent<Rigidbody>().isKinematic = true;
            // A solid 4 by 1 by 1 box centred at y = 0.5, so its bottom lies at the head's own y.
            Box(lLog, 4f, 1f, 1f, false);
            var lCuttable = Fields(lLog.AddComponent<CuttableWoodLog>(), "_sawMillController", lSawmill);
            var lCenter = Child(lLine, "OutfeedCenter", 16f, 0.5f, 2f).transform;
            var lExit = Child(lLine, "OutfeedExit", 16f, 0.5f, 10f).transform;
            // Part i sits at z = -0.5 + (i + 0.5) / 9 with a depth of 1/9. Part 0 is centred near
            // -0.444 and part 8 near 0.444, so the nine slices together fill the log's depth from
            // -0.5 to 0.5. Each part is appended, in that order, to the list read from the log's
            // _parts field.
            for (int i = 0; i < 9; i++)
            {
                var lPart = Child(lLog, "Part" + i, 0f, 0f, -0.5f + (i + 0.5f) / 9f);
                lPart.transform.localScale = new Vector3(4f, 1f, 1f / 9f);
                var lPlank = lPart.AddComponent<MoveablePlank>();
                // Every plank gets the same two outfeed points, both at x = 16: the centre at z =
                // 2 and the exit at z = 10.
                lPlank.centerPoint = lCenter;
                lPlank.exitPoint = lExit;
                ((List<GameObject>)Engine.Get(lCuttable, "_parts")).Add(lPart);
            }

            // When engaged, the slabber moves at x = 7.5 from z = 3.5 to z = 3 in half a second;
            // the turner tilts by -30 degrees about z.
            var lSlabberAnimator = Animate(Child(lLine, "Slabber"), new Clip { parameter = "Engaged", fromPosition = new Vector3(7.5f, 0.5f, 3.5f), toPosition = new Vector3(7.5f, 0.5f, 3f), length = 0.5f });
            var lTurnerAnimator = Animate(Child(lLine, "Turner"), new Clip { parameter = "Engaged", toEuler = new Vector3(0f, 0f, -30f) });
            // Along x the slabber trigger (7.5) stands half a unit before the saw (8), so a log
            // that the cart carries from x = 0 meets the slabber first.
            var lSlabberTrigger = Box(Child(lLine, "SlabberTrigger", 7.5f, 0.5f, 2f), 0.5f, 2f, 2f, true).gameObject;
            var lFX = Child(lSlabberTrigger, "SlabberFX");
            lFX.AddComponent<ParticleSystem>();
            // The particle object is a child of the trigger, so the effect sits where the log
            // meets the trigger.
            Fields(lSlabberTrigger.AddComponent<SlabberPartlclesController>(), "_slabberFX", lFX.transform, "_sawController", lSawmill);
            var lSaw = Box(Child(lLine, "Saw", 8f, 0.5f, 2f), 0.1f, 2f, 2f, true).gameObject.AddComponent<Saw>();
            // The restart trigger stands at x = 4, between the fork at x = 0 and the slabber, and
            // is 4 deep along z.
            var lRestart = Box(Child(lLine, "RestartTrigger", 4f, 0.5f, 1f), 0.5f, 2f, 4f, true).gameObject.AddComponent<RestartTrigger>();
            // The floor that the logs and planks rest on, from the half-moon to the outfeed's exit.
            Box(Child(lLine, "Floor", 8f, -0.5f, 2.5f), 24f, 1f, 17f, false);

            // The supply: the half-moon opens, carries the next log to the fork, and the fork's trigger hands it to the cart.
            var lHalfMoon = Child(lLine, "HalfMoon");
            // The Open clip moves the half-moon from z = -5 to z = -2, the fork's z, so opening it
            // brings its log onto the fork's trigger.
            var lHalfMoonAnimator = Animate(lHalfMoon, new Clip { parameter = "Open", fromPosition = new Vector3(0f, 0.5f, -5f), toPosition = new Vector3(0f, 0.5f, -2f) });
            var lMovable = Child(lHalfMoon, "MovableWoodLog");
            // Unlike the log on the head, this body is not kinematic.
            lMovable.AddComponent<Rigidbody>();
            var lWoodLog = Child(lMovable, "WoodLog");
            Box(lWoodLog, 4f, 1f, 1f, false);
            var lMovableLog = Fields(lMovable.AddComponent<MovableWoodLog>(), "_woodLog", lWoodLog, "_startReference", Child(lHalfMoon, "StartReference").transform);
            // The fork trigger has the log's 4 by 1 by 1 size, at the same x = 0 and y = 0.5 as
            // the log on the head.
            var lFork = Box(Child(lLine, "Fork", 0f, 0.5f, -2f), 4f, 1f, 1f, true);
            // The listeners run in the order added: the supplied log is hidden, the cart's log
            // shown, the half-moon closed and cut config 0 selected.
            var lOnFork = new UnityEvent();
            lOnFork.AddListener(lMovableLog.Hide);
            lOnFork.AddListener(() => lLog.SetActive(true));
            lOnFork.AddListener(lSawmill.CloseHalfMoon);
            lOnFork.AddListener(() => lSawmill.SetCutConfig(0));
            Fields(lFork.gameObject.AddComponent<TriggerMovableWoodLog>(), "_onTriggerEnter", lOnFork);

            // Eight cuts, two to a face of the log: even ones slab (or cut) then turn the log a quarter.
            var lConfigType = typeof(SawmillController).GetNestedType("LogCutConfig", BindingFlags.NonPublic);
            // LogCutConfig is a non-public nested type, so it is created through Activator with
            // nonPublic set and filled by field name. Every config puts the log at (0, 0.5, 0),
            // its place on the head.
            object Config(int pCut, float pHead, float pAngle) =>
                Fields(System.Activator.CreateInstance(lConfigType, true), "_cut", pCut, "_headPos", pHead, "_logRotation", Quaternion.Euler(pAngle, 0f, 0f), "_logPos", new Vector3(0f, 0.5f, 0f));
            // Cut i uses head position 0.4 when i is even and 0.5 when odd, and turns the log by
            // 90 * (i / 2) with integer division: 0 degrees for cuts 0 and 1, 90 for 2 and 3, 180
            // for 4 and 5, 270 for 6 and 7. The list is reached as IList because its element type
            // can't be named here.
            for (int i = 0; i < 8; i++) ((IList)Engine.Get(lSawmill, "_cutConfigs")).Add(Config(i, i % 2 == 0 ? 0.4f : 0.5f, 90f * (i / 2)));
            ((List<Animator>)Engine.Get(lSawmill, "_dollsAnimators")).Add(lHeadAnimator);
            ((List<Animator>)Engine.Get(lSawmill, "_turnerAnimators")).Add(lTurnerAnimator);
            ((List<Animator>)Engine.Get(lSawmill, "_conveyorsAnimators")).Add(lHalfMoonAnimator);
            // The disengaged and slabber configs are two separate instances, each with cut 0, head
            // 0 and no rotation. The fork's collider itself is handed over as _billonTriggerBox.
            Fields(lSawmill, "_cartAnimator", lCartAnimator, "_slabberAnimator", lSlabberAnimator, "_cutConfigsDisengaged", Config(0, 0f, 0f), "_cutConfigsSlabber", Config(0, 0f, 0f),
                "_cuttableWoodLog", lCuttable, "_billonTriggerBox", lFork, "movableWoodLog", lMovableLog,
                "_cartMaximumVelocity", 0.5f, "_cartAcceleration", 1f, "_cartDamping", 2f);
            // The ExerciseController is added only now, once the sawmill, both logs, the saw and
            // the restart trigger exist to be assigned.
            Fields(lExercise.AddComponent<ExerciseController>(), "_sawmillController", lSawmill, "_movableWoodlog", lMovableLog, "_cuttableWoodlog", lCuttable, "_saw", lSaw, "_restart", lRestart);

            var lPanel = Child(lLine, "ControlPanel");
            // A world-space canvas puts the slabber button into the 3D scene on the line instead
            // of onto the screen.
            lPanel.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            Button(lPanel, "SlabberButton", "SLABBER", lSawmill.ToggleSlabber);
        }

        /// <summary>The screens live under the GameManager, which stays across reloads of scene 1.</summary>
        private static void BuildScreens(InputActionReference pLeft, InputActionReference pRight, InputActionReference pSettings)
        {
            // The GameManager's numbers are all set as floats: a target of 8 cuts (as many as the
            // cut configs), a maximum of 16, an estimate of 60 to 120 seconds, at most 300
            // seconds, 3 errors and a success target of 0.5.
            var lGame = Fields(new GameObject("GameManager").AddComponent<GameManager>(), "_targetCutNbr", 8f, "_maxCutNbr", 16f,
                "_timerEstimation", new Vector2(60f, 120f), "_timerMax", 300f, "maxErrors", 3f, "targetSuccess", 0.5f);
            var lUI = Ui(lGame.gameObject, "UI");
            lUI.AddComponent<Canvas>();
            // DisplaySetup gets these two roots further down; the swap button calls its SwapUI and
            // then SavePref.
            var lScenarioUI = Ui(lUI, "ScenarioUI");
            var lDivideUI = Ui(lUI, "DivideUI");

            // The three scenario screens start inactive, and UIManager is handed all of them at
            // the end.
            var lSelection = Ui(lScenarioUI, "SelectionScreen", false);
            Text(lSelection, "Title", "SAWMILL_TITLE");
            Button(lSelection, "StartButton", "START", lGame.StartScenario);
            Button(lSelection, "SettingsButton", "SETTINGS", lGame.Settings);
            Button(lSelection, "QuitButton", "QUIT", lGame.Quit);
            var lScenario = Ui(lScenarioUI, "ScenarioScreen", false);
            var lErrors = Text(lScenario, "ErrorCount");
            var lTimer = Text(lScenario, "Timer");
            Button(lScenario, "RestartButton", "RESTART", lGame.Restart);
            var lResult = Ui(lScenarioUI, "ResultScreen", false);
            var lResultTitle = Text(lResult, "ResultTitle", "RESULT_SUCCESS");
            var lResultText = Text(lResult, "ResultText");
            Button(lResult, "RetryButton", "RETRY", lGame.Retry);
            // The result screen's menu button is labelled RESTART and calls Restart, like the
            // button on the scenario screen.
            Button(lResult, "MenuButton", "RESTART", lGame.Restart);

            var lSettingsPanel = Ui(lDivideUI, "SettingsPanel", false);
            Text(lSettingsPanel, "Title", "SETTINGS");
            var lLanguage = Ui(lSettingsPanel, "Language");
            Text(lLanguage, "Label", "LANGUAGE");
            // The LanguageSelection must exist before the arrow buttons are built, because their
            // listeners bind to its methods. Those buttons pass a null key and so get no text
            // child.
            var lLanguageSelection = lLanguage.AddComponent<LanguageSelection>();
            Fields(lLanguageSelection, "_languageSelecter", Text(lLanguage, "LanguageName"), "_flagImage", Ui(lLanguage, "Flag").AddComponent<Image>(),
                "_previousLanguage", Button(lLanguage, "PreviousLanguageButton", null, lLanguageSelection.PreviousLanguage),
                "_nextLanguage", Button(lLanguage, "NextLanguageButton", null, lLanguageSelection.NextLanguage));

            // The calibration panel starts inactive and is handed to CalibrationUI as
            // _calibrationPanel.
            var lCalibration = Ui(lSettingsPanel, "Calibration", false);
            var lCalibrationUI = lCalibration.AddComponent<CalibrationUI>();
            var lPreview = Ui(lCalibration, "Preview").AddComponent<Slider>();
            // The slider's maximum stays at its default of 1, so the preview spans -1 to 1.
            lPreview.minValue = -1f;
            // The calibration text has a key, so GetComponent finds the LocalizationTextMeshPro
            // that Text added; with a null key it would return null. The confirm, restart and
            // close buttons get no listener here, only their references.
            Fields(lCalibrationUI, "_calibrationPanel", lCalibration, "_initCalibration", Ui(lCalibration, "InitStep").AddComponent<Image>(),
                "_maxCalibration", Ui(lCalibration, "MaxStep").AddComponent<Image>(), "_ValidationCalibration", Ui(lCalibration, "ValidationStep").AddComponent<Image>(),
                "_calibrationText", Text(lCalibration, "Text", "CALIBRATION_INIT").GetComponent<LocalizationTextMeshPro>(),
                "_notDoneState", Resources.Load<Sprite>("Icons/NotDone"), "_inProgressState", Resources.Load<Sprite>("Icons/InProgress"), "_doneState", Resources.Load<Sprite>("Icons/Done"),
                "_calibrationInitKey", "CALIBRATION_INIT", "_calibrationMaxKey", "CALIBRATION_MAX", "_calibrationValidationKey", "CALIBRATION_VALIDATION",
                "_calibrationConfirmButton", Button(lCalibration, "CalibrationConfirmButton", "CONFIRM"), "_calibrationRestartButton", Button(lCalibration, "CalibrationRestartButton", "RESTART_CALIBRATION"),
                "_closePopupButton", Button(lCalibration, "CalibrationCloseButton", "CLOSE"), "_calibratedSliderPreview", lPreview);
            var lWait = Ui(lSettingsPanel, "WaitForInput", false);
            Text(lWait, "Text", "WAIT_FOR_INPUT");
            var lPopup = Ui(lSettingsPanel, "PopupMultipleInputs", false);
            Text(lPopup, "Text", "MULTIPLE_INPUTS");
            // A delegate builds the candidate prefab: a button, a name text and a -1 to 1 slider
            // for each candidate.
            var lPopupMultipleInputs = Fields(lPopup.AddComponent<PopupMultipleInputs>(), "_candidatesRootTransform", Ui(lPopup, "Candidates").transform, "_candidatePrefab", Engine.MakePrefab(() =>
            {
                var lCandidate = new GameObject("Candidate", typeof(RectTransform));
                var lValue = Ui(lCandidate, "Value").AddComponent<Slider>();
                lValue.minValue = -1f;
                Fields(lCandidate.AddComponent<MultipleInputsCandidate>(), "_button", lCandidate.AddComponent<Button>(), "_text", Text(lCandidate, "Name"), "_slider", lValue);
                return lCandidate;
            }));
            // Both rebind rows share one wait overlay, one multiple-inputs popup and one
            // CalibrationUI; each row's buttons bind to that row's own RebindActionUI.
            foreach (var (lSide, lKey, lAction) in new[] { ("Left", "CART_LEFT", pLeft), ("Right", "CART_RIGHT", pRight) })
            {
                var lRow = Ui(lSettingsPanel, "Rebind" + lSide);
                Text(lRow, "Label", lKey);
                var lRebind = Fields(lRow.AddComponent<RebindActionUI>(), "_action", lAction, "_bindingText", Text(lRow, "Binding"), "_waitForInputOverlay", lWait,
                    "_popupMultipleInputs", lPopupMultipleInputs, "_calibrationUI", lCalibrationUI);
                Button(lRow, "Rebind" + lSide + "Button", "CHANGE", lRebind.StartInteractiveRebind);
                Button(lRow, "Calibrate" + lSide + "Button", "CALIBRATE", lRebind.OpenCalibration);
            }
            var lDisplay = Fields(lUI.AddComponent<DisplaySetup>(), "_scenarioUI", lScenarioUI.transform, "_divideUI", lDivideUI.transform);
            Button(lSettingsPanel, "SwapScreensButton", "SWAP_SCREENS", lDisplay.SwapUI, lDisplay.SavePref);
            // Closing calls the same Settings method as the selection screen's settings button.
            Button(lSettingsPanel, "CloseSettingsButton", "CLOSE", lGame.Settings);
            // The Settings action, Escape, also toggles the settings panel.
            Fields(lUI.AddComponent<ToggleObjectWithAction>(), "_action", pSettings, "_objectToToggle", lSettingsPanel);

            var lVignette = Ui(lUI, "Vignette");
            // The vignette's Image is added to the same object and assigned directly through a
            // public field.
            var lWarning = lVignette.AddComponent<RedVignetteEffect>();
            lWarning.vignetteImage = lVignette.AddComponent<Image>();
            // The result title's GetComponent finds its localization component only because that
            // text was created with a key.
            Fields(lUI.AddComponent<UIManager>(), "_selectionScreen", lSelection, "_scenarioScreen", lScenario, "_resultScreen", lResult, "_settingsPanel", lSettingsPanel,
                "_errorCountText", lErrors, "_timerText", lTimer, "_resultTitle", lResultTitle.GetComponent<LocalizationTextMeshPro>(), "_resultText", lResultText, "_warningEffect", lWarning);
        }

        /// <summary>Sets fields as the inspector saved them: name, value, name, value...</summary>
        private static T Fields<T>(T pTarget, params object[] pNamesAndValues)
        {
            // Reads the array in name and value pairs. An odd count makes the last read run past
            // the end and throw IndexOutOfRangeException, and a name that isn't a string throws
            // InvalidCastException. Returning the target lets one expression both build and fill a
            // component.
            for (int i = 0; i < pNamesAndValues.Length; i += 2) Engine.Set(pTarget, (string)pNamesAndValues[i], pNamesAndValues[i + 1]);
            return pTarget;
        }

        private static GameObject Child(GameObject pParent, string pName, float pX = 0f, float pY = 0f, float pZ = 0f)
        {
            var lChild = new GameObject(pName);
            // The parent is set with worldPositionStays false and then localPosition, so the
            // coordinates are relative to the parent: OutfeedCenter's (16, 0.5, 2) is measured
            // from the Sawmill object.
            lChild.transform.SetParent(pParent.transform, false);
            lChild.transform.localPosition = new Vector3(pX, pY, pZ);
            return lChild;
        }

        private static BoxCollider Box(GameObject pObject, float pX, float pY, float pZ, bool pTrigger)
        {
            var lBox = pObject.AddComponent<BoxCollider>();
            lBox.size = new Vector3(pX, pY, pZ);
            lBox.isTrigger = pTrigger;
            return lBox;
        }

        private static Animator Animate(GameObject pObject, params Clip[] pClips)
        {
            var lAnimator = pObject.AddComponent<Animator>();
            lAnimator.runtimeAnimatorController = new RuntimeAnimatorController();
            // Each animator gets a fresh controller whose clips are keyed by parameter name and,
            // as for Claws, optionally by a child path.
            lAnimator.runtimeAnimatorController.placeholderClips.AddRange(pClips);
            return lAnimator;
        }

        private static GameObject Ui(GameObject pParent, string pName, bool pActive = true)
        {
            var lObject = new GameObject(pName, typeof(RectTransform));
            lObject.transform.SetParent(pParent.transform, false);
            // Passing false is how the screens, panels and overlays start hidden.
            lObject.SetActive(pActive);
            return lObject;
        }

        /// <summary>A text; with a key, the Localization's value for it.</summary>
        private static TextMeshProUGUI Text(GameObject pParent, string pName, string pKey = null)
        {
            var lText = Ui(pParent, pName).AddComponent<TextMeshProUGUI>();
            // Only a keyed text gets a LocalizationTextMeshPro, so any caller that later asks for
            // that component must pass a key.
            if (pKey != null) Fields(lText.gameObject.AddComponent<LocalizationTextMeshPro>(), "m_Key", pKey);
            return lText;
        }

        private static Button Button(GameObject pParent, string pName, string pKey, params UnityAction[] pOnClick)
        {
            var lButton = Ui(pParent, pName).AddComponent<Button>();
            // A null key gives a button with no text child; the listeners are added in the order
            // given.
            if (pKey != null) Text(lButton.gameObject, "Text", pKey);
            foreach (var lCall in pOnClick) lButton.onClick.AddListener(lCall);
            return lButton;
        }
    }
}
