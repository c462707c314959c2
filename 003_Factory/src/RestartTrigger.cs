/*
 * Raises its restart event each time a collider whose attached Rigidbody carries a CuttableWoodLog
 * enters the trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class RestartTrigger : MonoBehaviour
{
    private UnityEvent _onSawReStartCut = new UnityEvent();

    public UnityEvent onSawReStartCut => _onSawReStartCut;

    private void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody?.GetComponent<CuttableWoodLog>())
        {
            _onSawReStartCut?.Invoke();
        }
    }
}
