/*
 * One row of the multiple-inputs popup. It shows a float control's display name and previews that
 * control's raw value on a slider each frame. On click it rebinds the given RebindActionUI to that
 * control and hides the popup. Init must have run before Update reads _control.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Samples.RebindUI;

public class MultipleInputsCandidate : MonoBehaviour
{
    [SerializeField] Button _button = default;
    [SerializeField] TextMeshProUGUI _text = default;
    [SerializeField] Slider _slider = default;
    InputControl<float> _control = default;
    PopupMultipleInputs _popupMultipleInputs = default;
    RebindActionUI _rebindActionUI = default;

    void Update()
    {
        _slider.value = GetInputValue();
    }

    public void Init(InputControl control, PopupMultipleInputs popup, RebindActionUI rebindActionUI)
    {
        // The as cast yields null for a control that is not InputControl<float>, and the next line
        // reads its displayName.
        _control = control as InputControl<float>;
        _text.text = _control.displayName;
        _popupMultipleInputs = popup;
        _rebindActionUI = rebindActionUI;
    }


    float GetInputValue()
    {
        // Unprocessed, so the slider shows the raw reading before any binding processors.
        return _control.ReadUnprocessedValue();
    }

    private void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so only an enabled row reacts to
        // clicks.
        _button.onClick.AddListener(OnButtonClick);
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(OnButtonClick);
    }

    void OnButtonClick()
    {
        _rebindActionUI.PerformManualRebinding(_control);
        _popupMultipleInputs.gameObject.SetActive(false);
    }
}
