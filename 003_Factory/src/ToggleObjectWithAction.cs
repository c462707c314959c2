/*
 * Flips the active state of a target GameObject each time the referenced input action is
 * performed.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ToggleObjectWithAction : MonoBehaviour
{
    [SerializeField] InputActionReference _action = default;
    [SerializeField] GameObject _objectToToggle = default;

    void Awake()
    {
        // Subscribed once in Awake and removed in OnDestroy.
        _action.action.performed += OnActionPerformed;
    }

    void OnDestroy()
    {
        _action.action.performed -= OnActionPerformed;
    }

    /// <summary>
    /// Because the subscription lasts until destruction, this also fires while the component is
    /// disabled.
    /// </summary>
    private void OnActionPerformed(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Uses activeSelf, so the toggle follows the object's own flag even when a parent is
        // inactive.
        _objectToToggle.SetActive(!_objectToToggle.activeSelf);
    }
}
