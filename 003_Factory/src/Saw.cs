/*
 * Turns a CuttableWoodLog body entering and leaving the saw trigger into start-cut and end-cut
 * events. The end event is held back while GameManager reports that a reset is in progress.
 */
using UnityEngine;
using UnityEngine.Events;

public class Saw : MonoBehaviour
{
    private UnityEvent _onSawStartCut = new UnityEvent();
    private UnityEvent _onSawEndCut = new UnityEvent();

    public UnityEvent onSawStartCut => _onSawStartCut;

    public UnityEvent onSawEndCut => _onSawEndCut;

    private void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody?.GetComponent<CuttableWoodLog>())
        {
            _onSawStartCut?.Invoke();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody?.GetComponent<CuttableWoodLog>() && !GameManager.instance._isResetting)
        {
            _onSawEndCut?.Invoke();
        }
    }
}
