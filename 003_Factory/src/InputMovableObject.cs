/*
 * Moves the object along x from input actions in one of two modes chosen by _moveAbsolute. In
 * absolute mode the axis value becomes the x position directly. Otherwise the right value minus
 * the left value drives a speed-scaled move, clamped to x in [-3, 3].
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputMovableObject : MonoBehaviour
{
    [SerializeField] private InputActionReference _absoluteAxis;

    [SerializeField] private InputActionReference _leftAxis;
    [SerializeField] private InputActionReference _rightAxis;

    [SerializeField] private bool _moveAbsolute = default;

    [SerializeField] private float _speed = 0.5f;

    private void OnEnable()
    {
        if (_absoluteAxis == null)
        {
            Debug.LogError("No action reference assigned!");
        }
    }

    private void Update()
    {
        if (_moveAbsolute)
        {
            float value = _absoluteAxis.action.ReadValue<float>();

            // y and z are reset to 0 too, so the object is pinned to the x axis.
            transform.position = new Vector3(value, 0, 0);
        }
        else
        {
            float leftValue = _leftAxis.action.ReadValue<float>();
            float rightValue = _rightAxis.action.ReadValue<float>();

            // Example: right 1, left 0.2, speed 0.5 at 60 fps moves 0.8 × 0.5 / 60 ≈ 0.0067 units
            // this frame.
            transform.position += (rightValue - leftValue) * Vector3.right * Time.deltaTime * _speed;
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -3, 3), transform.position.y, transform.position.z);
        }
    }
}
