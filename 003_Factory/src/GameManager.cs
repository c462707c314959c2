/*
 * Keeps a single persistent manager across scene loads and routes the exercise flow (setup, start,
 * interrupt, result, restart and error counting) to the scene's exercise, sawmill, UI and audio
 * controllers, and forwards sound requests to the audio manager. Setup finds those controllers,
 * prepares the scenario and locks the cart; StartScenario later unlocks it. Restart and Retry
 * reload build index 1 additively and then run Setup again, optionally starting at once.
 * _isResetting is raised during the reload and cleared by Setup and StartScenario.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager s_Instance;
    public static GameManager instance => s_Instance;
    public int _nbLogToCut = 2;
    public bool _twoSideSaw = false;
    public int _errorsNb = 0;
    public bool _isResetting = false;

    [SerializeField] private ExerciseController _exerciseController;
    [SerializeField] private SawmillController _sawmillController;
    [SerializeField] private UIManager _uiManager;
    [SerializeField] private AudioManager _audioManager;

    #region Retrieved Params
    public float _targetCutNbr;
    public float _maxCutNbr;

    public Vector2 _timerEstimation;
    public float _timerMax;

    public float maxErrors;
    public float targetSuccess;

    [HideInInspector] public float _finalCutNbr;
    #endregion

    private void Awake()
    {
        // The first instance survives scene loads; any later copy, such as one in a reloaded
        // scene, destroys itself, so instance keeps pointing at the first one.
        if (s_Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            s_Instance = this;
        }
        else if (s_Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        Setup(false);
    }

    /// <summary>
    /// References are looked up again on every call because after RestartRoutine the objects from
    /// the unloaded scene are destroyed and the old references would no longer be usable.
    /// </summary>
    private void Setup(bool _isFastRetry)
    {
        _exerciseController = FindFirstObjectByType<ExerciseController>();
        _sawmillController = FindFirstObjectByType<SawmillController>();
        _uiManager = FindFirstObjectByType<UIManager>();
        _audioManager = FindFirstObjectByType<AudioManager>();

        UnityEngine.InputSystem.EnhancedTouch.EnhancedTouchSupport.Enable();

        _uiManager.InitializeUI();
        // Uses the current _nbLogToCut and _twoSideSaw, so changing them before Restart or Retry
        // affects the next scenario.
        _exerciseController.SetupScenario(_nbLogToCut, _twoSideSaw);
        _sawmillController.EnableMovement(false);

        _isResetting = false;
        _audioManager.PlayAmbiant();

        // A fast retry starts straight away; otherwise the scenario waits until StartScenario is
        // called from outside.
        if (_isFastRetry)
            StartScenario();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void StartScenario()
    {
        _isResetting = false;

        _exerciseController.StopDirectionCheck();
        _uiManager.StartScenarioUI();
        _exerciseController.SupplyLog();
        // The error count goes back to 0 on every start, and the UI is refreshed to match.
        _errorsNb = 0;
        _uiManager.UpdateErrorCount(_errorsNb);
        _sawmillController.EnableMovement(true);

        _audioManager.PlayAmbiant();
    }

    public void InterruptScenario()
    {
        // Shows the result screen flagged as interrupted before the error sound and warning.
        Resultat(true);
        _audioManager.PlayError();
        TriggerWarning();
        _sawmillController.EnableMovement(false);
        _exerciseController.StopDirectionCheck();
    }

    public void Resultat(bool isInterrupted)
    {
        // The cut count is read at this moment, before the result screen is shown.
        _finalCutNbr = _exerciseController.GetCutNbr();
        _uiManager.DisplayResultScreen(isInterrupted);
        _sawmillController.EnableMovement(false);
        _sawmillController.EnableMovement(false);
        _exerciseController.StopDirectionCheck();
    }

    public void Settings()
    {
        _uiManager.ToggleSettings();
    }

    public void Restart()
    {
        StartCoroutine(RestartRoutine(false));
    }

    public void Retry()
    {
        StartCoroutine(RestartRoutine(true));
    }

    System.Collections.IEnumerator RestartRoutine(bool isFastRetry)
    {
        // Set first so TriggerMovableWoodLog ignores logs entering its trigger while the scene is
        // torn down.
        _isResetting = true;

        _uiManager.ShowSelectionScreen();
        _audioManager.StopAllAudio();
        // Only scene 1 is unloaded and reloaded additively, so the scene holding this manager
        // stays loaded.
        yield return SceneManager.UnloadSceneAsync(1);
        yield return SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
        // Setup must wait for the load to finish; otherwise FindFirstObjectByType would not yet
        // find the new scene's controllers.
        yield return new WaitUntil(() => SceneManager.GetSceneByBuildIndex(1).isLoaded);
        Setup(isFastRetry);
    }

    public void IncreaseErrors()
    {
        // Adds one error per call and shows the new total.
        _errorsNb++;
        _uiManager.UpdateErrorCount(_errorsNb);
    }

    public void TriggerWarning()
    {
        _uiManager.TriggerWarning();
    }

    public void PlaySlabberCut(bool value) { _audioManager.PlaySlabberCut(value); }
    public void PlaySawCut(bool value) { _audioManager.PlaySawCut(value); }
    public void StartClaws(bool value) { _audioManager.StartClaws(value); }
    public void StartCartClip() { _audioManager.StartCartClip(); }
    public void EndCartClip() { _audioManager.EndCartClip(); }
    public void StartMachineClip() { _audioManager.StartMachineClip(); }
    public void EndMachineClip() { _audioManager.EndMachineClip(); }
    public void PlayError() { _audioManager.PlayError(); }
    public void StartRotateClip() { _audioManager.StartRotateClip(); }
    public void EndRotateClip() { _audioManager.EndRotateClip(); }
}
