/*
 * Keeps one scene-wide instance that turns two cart-translation actions into one signed delta.
 * Each axis is remapped from [-1, 1] into [0, 1], zeroed below the deadzone, and the left result
 * is subtracted from the right.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;

public class InputsManager : MonoBehaviour
{
    public static InputsManager Instance { get; private set; }
    [SerializeField] float _deadzone = default;
    [SerializeField] InputActionReference _translateCartLeft = default;
    [SerializeField] InputActionReference _translateCartRight = default;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Destroy(this) removes only this duplicate component, not its GameObject.
            Destroy(this);
            return;
        }

        Instance = this;
    }

    public float GetCartTranslationDelta()
    {
        return ReadAxisValueIn01IntervalWithDeadzone(_translateCartRight) - ReadAxisValueIn01IntervalWithDeadzone(_translateCartLeft);
    }

    private float ReadAxisValueIn01IntervalWithDeadzone(InputActionReference actionRef)
    {
        // Example: raw -0.6 maps to 0.2, which becomes 0 with a _deadzone of 0.25; raw 0 maps to
        // 0.5 on both axes, so the delta at rest is 0.
        float resultingValue = Mathf.Clamp01(actionRef.action.ReadValue<float>() * 0.5f + 0.5f);
        return resultingValue < _deadzone ? 0 : resultingValue;
    }
}
