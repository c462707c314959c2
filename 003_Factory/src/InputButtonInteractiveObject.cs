/*
 * Rotates the object 10 degrees about its up axis on every frame where the assigned action reads
 * above zero, logging the value each frame.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputButtonInteractiveObject : MonoBehaviour
{
    [SerializeField] private InputActionReference _actionButton;

    private void OnEnable()
    {
        // Only logs; Update still reads the reference every frame.
        if(_actionButton == null)
        {
            Debug.LogError("No action reference assigned!");
        }
    }

    private void Update()
    {
        float buttonValue = _actionButton.action.ReadValue<float>();
        Debug.Log("Button value is " + buttonValue);
        if (buttonValue > 0)
        {
            transform.Rotate(Vector3.up, 10);
        }
    }
}
