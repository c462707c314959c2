using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

namespace UnityEngine.InputSystem.Samples.RebindUI
{
    /// <summary>
    /// One row of the settings for one binding of an action: shows the control it is bound to,
    /// rebinds it to the control that the player moves, and calibrates it from its rest and full
    /// values. When several controls move at once, the popup lists them and the player picks one.
    /// </summary>
    public class RebindActionUI : MonoBehaviour
    {
        [SerializeField] InputActionReference _action = default;
        [SerializeField] int _bindingIndex = 0;
        [SerializeField] TextMeshProUGUI _bindingText = default;
        [SerializeField] GameObject _waitForInputOverlay = default;
        [SerializeField] PopupMultipleInputs _popupMultipleInputs = default;
        [SerializeField] CalibrationUI _calibrationUI = default;
        [Tooltip("How far a control must move from where it was to count as moved")]
        [SerializeField] float _moveThreshold = 0.5f;
        [Tooltip("How near its rest value the control must come back to end the calibration")]
        [SerializeField] float _restTolerance = 0.05f;

        // Value of each control when the rebind started; null when not listening.
        private Dictionary<InputControl<float>, float> _startValues;
        private bool _calibrating = false;
        private float _restValue;
        private float _fullValue;

        private InputBinding binding => _action.action.bindings[_bindingIndex];

        private void OnEnable()
        {
            UpdateBindingDisplay();
        }

        private void Update()
        {
            if (_startValues != null)
                ListenForMovedControls();
            if (_calibrating)
                UpdateCalibration();
        }

        public void StartInteractiveRebind()
        {
            _startValues = InputSystem.devices.SelectMany(d => d.allControls).OfType<InputControl<float>>().ToDictionary(c => c, c => c.ReadUnprocessedValue());
            _waitForInputOverlay.SetActive(true);
        }

        private void ListenForMovedControls()
        {
            var moved = _startValues.Keys.Where(c => Mathf.Abs(c.ReadUnprocessedValue() - _startValues[c]) >= _moveThreshold).ToList();
            if (moved.Count == 0)
                return;

            _startValues = null;
            if (moved.Count == 1)
            {
                PerformManualRebinding(moved[0]);
                return;
            }

            Debug.Log("Several controls moved: " + string.Join(", ", moved.Select(c => c.path)));
            _popupMultipleInputs.gameObject.SetActive(true);
            foreach (var control in moved)
                _popupMultipleInputs.AddCandidate(control, this);
        }

        public void PerformManualRebinding(InputControl<float> control)
        {
            _action.action.ApplyBindingOverride(_bindingIndex, control.path);
            _waitForInputOverlay.SetActive(false);
            UpdateBindingDisplay();
            Debug.Log($"{_action.action} is bound to {control.path}");
        }

        public void OpenCalibration()
        {
            _calibrationUI.gameObject.SetActive(true);
            _calibrationUI.SetCurrentRebindUI(this);
            _calibrationUI.StartCalibrationUI();
        }

        /// <summary>
        /// Takes the control's value now as its rest value; the calibration ends once the control
        /// has moved by at least the move threshold and come back to rest.
        /// </summary>
        public void StartCalibration()
        {
            _restValue = _fullValue = GetRawValue();
            _calibrating = true;
        }

        public void CancelCalibration()
        {
            _calibrating = false;
        }

        private void UpdateCalibration()
        {
            float value = GetRawValue();
            if (Mathf.Abs(value - _restValue) > Mathf.Abs(_fullValue - _restValue))
                _fullValue = value;
            if (Mathf.Abs(_fullValue - _restValue) < _moveThreshold || Mathf.Abs(value - _restValue) > _restTolerance)
                return;

            _calibrating = false;
            // Rest gives -1 and full gives 1; a control that goes down to full is inverted first.
            float sign = _fullValue < _restValue ? -1f : 1f;
            var calibrated = binding;
            calibrated.overrideProcessors = (sign < 0f ? "invert," : "") + string.Format(CultureInfo.InvariantCulture, "normalize(min={0},max={1},zero={2})", sign * _restValue, sign * _fullValue, sign * (_restValue + _fullValue) / 2f);
            _action.action.ApplyBindingOverride(_bindingIndex, calibrated);
            Debug.Log($"{_action.action} is calibrated: {calibrated.overrideProcessors}");
            _calibrationUI.EndCalibrationUI();
        }

        public float GetProcessedValue()
        {
            return _action.action.ReadValue<float>();
        }

        private float GetRawValue()
        {
            return (InputSystem.FindControl(binding.effectivePath) as InputControl<float>)?.ReadUnprocessedValue() ?? 0f;
        }

        private void UpdateBindingDisplay()
        {
            _bindingText.text = binding.effectivePath;
        }
    }
}
