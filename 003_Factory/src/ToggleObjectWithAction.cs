using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Each performed event of the action flips the target on or off.
/// </summary>
public class ToggleObjectWithAction : MonoBehaviour
{
    [SerializeField] InputActionReference _action = default;
    [SerializeField] GameObject _objectToToggle = default;

    void Awake()
    {
        // Subscribed once in Awake and never removed.
        _action.action.performed += OnActionPerformed;
    }

    private void OnActionPerformed(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        _objectToToggle.SetActive(!_objectToToggle.activeSelf);
    }
}
