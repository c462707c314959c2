/*
 * Invokes a configured event when a rigidbody carrying MovableWoodLog enters, then disables its
 * own box collider so the event fires once until something re-enables it. Entries during a
 * GameManager restart are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerMovableWoodLog : MonoBehaviour
{
    [SerializeField] private UnityEvent _onTriggerEnter;
    private BoxCollider _boxCollider;

    private void Start()
    {
        _boxCollider = GetComponent<BoxCollider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // ?? false treats colliders without an attached rigidbody as non-matching.
        if ((other.attachedRigidbody?.TryGetComponent<MovableWoodLog>(out var cuttableWoodLog) ?? false) && !GameManager.instance._isResetting)
        {
            _boxCollider.enabled = false;
            _onTriggerEnter?.Invoke();
        }
    }
}
