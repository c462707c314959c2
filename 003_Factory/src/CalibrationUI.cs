/*
 * Drives a three-step calibration panel (initial, maximum and validation). Each step has an Image
 * whose sprite shows not done, in progress or done, and a localized text key supplies the
 * instructions for the current step. StartCalibrationUI shows the first step and wires the confirm
 * button to ConfirmStartCalibrationUI. That method starts calibration on the current
 * RebindActionUI and moves on to the maximum step. EndCalibrationUI is public and not called in
 * this class; it shows validation with confirm and restart. SetCurrentRebindUI must run before a
 * confirm or close, because both of those use the rebind UI.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.InputSystem.Samples.RebindUI;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using Quarevo.Localization;

public class CalibrationUI : MonoBehaviour
{
    [SerializeField] GameObject _calibrationPanel = default;
    [SerializeField] Image _initCalibration = default;
    [SerializeField] Image _maxCalibration = default;
    [SerializeField] Image _ValidationCalibration = default;
    [SerializeField] LocalizationTextMeshPro _calibrationText = default;
    [SerializeField] Sprite _notDoneState = default, _inProgressState = default, _doneState = default;
    [SerializeField] string _calibrationInitKey = default;
    [SerializeField] string _calibrationMaxKey = default;
    [SerializeField] string _calibrationValidationKey = default;
    [SerializeField] Button _calibrationConfirmButton = default;
    [SerializeField] Button _calibrationRestartButton = default;
    [SerializeField] Button _closePopupButton = default;
    /// <summary>
    /// Set through SetCurrentRebindUI rather than the inspector; Update skips the slider preview
    /// while it is null.
    /// </summary>
    protected RebindActionUI _currentRebindUI = default;
    [SerializeField] Slider _calibratedSliderPreview = default;

    public void SetCurrentRebindUI(RebindActionUI currentRebindUI)
    {
        _currentRebindUI = currentRebindUI;
    }

    private void Start()
    {
        _calibrationRestartButton.onClick.AddListener(RestartCalibrationUI);
        _closePopupButton.onClick.AddListener(CloseCalibrationWindow);
    }

    private void Update()
    {
        if (_calibratedSliderPreview != null && _currentRebindUI != null)
        {
            // Polls every frame so the slider mirrors the rebind UI's processed value live during
            // calibration.
            _calibratedSliderPreview.value = _currentRebindUI.GetProcessedValue();
        }
    }

    public void StartCalibrationUI()
    {
        _calibrationRestartButton.gameObject.SetActive(false);
        _initCalibration.sprite = _inProgressState;
        _maxCalibration.sprite = _notDoneState;
        _ValidationCalibration.sprite = _notDoneState;
        _calibrationText.SetKey(_calibrationInitKey);
        // Clearing all listeners first keeps repeated starts from stacking
        // ConfirmStartCalibrationUI handlers; it also drops any other listener on this button.
        _calibrationConfirmButton.onClick.RemoveAllListeners();
        _calibrationConfirmButton.gameObject.SetActive(true);
        _calibrationConfirmButton.onClick.AddListener(ConfirmStartCalibrationUI);
    }

    public void ConfirmStartCalibrationUI()
    {    
        _currentRebindUI.StartCalibration();
        _initCalibration.sprite = _doneState;
        _maxCalibration.sprite = _inProgressState;
        _calibrationText.SetKey(_calibrationMaxKey);
        _calibrationConfirmButton.gameObject.SetActive(false);
        // Unhooked so the next confirm press, re-enabled by EndCalibrationUI, does not run the
        // first step again.
        _calibrationConfirmButton.onClick.RemoveListener(ConfirmStartCalibrationUI);
    }

    public void EndCalibrationUI()
    {
        _maxCalibration.sprite = _doneState;
        _ValidationCalibration.sprite = _inProgressState;
        _calibrationText.SetKey(_calibrationValidationKey);
        _calibrationConfirmButton.gameObject.SetActive(true);
        // Each call adds one more handler, so this runs once per pass; ConfirmCalibrationUI and
        // RestartCalibrationUI each remove it.
        _calibrationConfirmButton.onClick.AddListener(ConfirmCalibrationUI);
        _calibrationRestartButton.gameObject.SetActive(true);
    }

    public void ConfirmCalibrationUI()
    {
        _calibrationText.SetKey(_calibrationInitKey);
        _initCalibration.sprite = _notDoneState;
        _maxCalibration.sprite = _notDoneState;
        _ValidationCalibration.sprite = _notDoneState;
        // Only hides the panel and resets the step sprites; unlike CloseCalibrationWindow, nothing
        // is cancelled on the rebind UI.
        _calibrationPanel.SetActive(false);
        _calibrationRestartButton.gameObject.SetActive(false);
        _calibrationConfirmButton.onClick.RemoveListener(ConfirmCalibrationUI);
    }

    public void RestartCalibrationUI()
    {
        _calibrationConfirmButton.onClick.RemoveListener(ConfirmCalibrationUI);
        _calibrationRestartButton.gameObject.SetActive(false);
        // StartCalibrationUI then clears every remaining confirm listener and wires the first step
        // again.
        StartCalibrationUI();
    }

    public void CloseCalibrationWindow()
    {
        // Cancels before deactivating, and hides this component's own GameObject rather than
        // _calibrationPanel.
        _currentRebindUI.CancelCalibration();
        gameObject.SetActive(false);
    }
}
