using Quarevo.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows one of the game's screens at a time: the selection screen, the scenario screen with its
/// error count and timer, and the result screen, which rates the run against the targets that
/// GameManager holds. Also opens and closes the settings panel and flashes the error warning.
/// </summary>
public class UIManager : MonoBehaviour
{
    [SerializeField] GameObject _selectionScreen = default;
    [SerializeField] GameObject _scenarioScreen = default;
    [SerializeField] GameObject _resultScreen = default;
    [SerializeField] GameObject _settingsPanel = default;
    [SerializeField] TextMeshProUGUI _errorCountText = default;
    [SerializeField] TextMeshProUGUI _timerText = default;
    [SerializeField] LocalizationTextMeshPro _resultTitle = default;
    [SerializeField] TextMeshProUGUI _resultText = default;
    [SerializeField] RedVignetteEffect _warningEffect = default;

    private float _startTime;
    private bool _timerRunning = false;

    private void Update()
    {
        if (_timerRunning)
            _timerText.text = string.Format(Localization.GetValue("TIMER"), Time.time - _startTime);
    }

    public void InitializeUI()
    {
        _settingsPanel.SetActive(false);
        ShowSelectionScreen();
    }

    public void ShowSelectionScreen()
    {
        _timerRunning = false;
        ShowScreen(_selectionScreen);
    }

    public void StartScenarioUI()
    {
        _startTime = Time.time;
        _timerRunning = true;
        ShowScreen(_scenarioScreen);
    }

    public void UpdateErrorCount(int errors)
    {
        _errorCountText.text = string.Format(Localization.GetValue("ERROR_COUNT"), errors, GameManager.instance.maxErrors);
        Debug.Log(_errorCountText.text);
    }

    /// <summary>
    /// The cut score is 1 when the logs took the target number of cuts and 0 when they took the
    /// maximum. A run succeeds when it was not interrupted, its score reaches targetSuccess, and
    /// neither its errors nor its time pass their maximum.
    /// </summary>
    public void DisplayResultScreen(bool interrupted)
    {
        _timerRunning = false;
        var game = GameManager.instance;
        float time = Time.time - _startTime;
        float score = Mathf.InverseLerp(game._maxCutNbr, game._targetCutNbr, game._finalCutNbr);
        bool success = !interrupted && score >= game.targetSuccess && game._errorsNb <= game.maxErrors && time <= game._timerMax;

        _resultTitle.SetKey(interrupted ? "RESULT_INTERRUPTED" : success ? "RESULT_SUCCESS" : "RESULT_FAILURE");
        _resultText.text = string.Format(Localization.GetValue("RESULT_CUTS"), game._finalCutNbr, game._targetCutNbr, game._maxCutNbr) + "\n"
            + string.Format(Localization.GetValue("RESULT_TIME"), time, game._timerEstimation.x, game._timerEstimation.y, game._timerMax) + "\n"
            + string.Format(Localization.GetValue("ERROR_COUNT"), game._errorsNb, game.maxErrors);
        ShowScreen(_resultScreen);
        Debug.Log(_resultTitle.GetComponent<TMP_Text>().text + "\n" + _resultText.text);
    }

    public void ToggleSettings()
    {
        _settingsPanel.SetActive(!_settingsPanel.activeSelf);
    }

    public void TriggerWarning()
    {
        _warningEffect.TriggerVignetteBlink();
    }

    private void ShowScreen(GameObject screen)
    {
        _selectionScreen.SetActive(screen == _selectionScreen);
        _scenarioScreen.SetActive(screen == _scenarioScreen);
        _resultScreen.SetActive(screen == _resultScreen);
        Debug.Log("Screen: " + screen.name);
    }
}
