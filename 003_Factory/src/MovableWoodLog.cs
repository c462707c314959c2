using System.Collections;
using UnityEngine;

public class MovableWoodLog : MonoBehaviour
{
    Rigidbody _rigidbody;

    [SerializeField] GameObject _woodLog;
    [SerializeField] Transform _startReference;

    private void Start()
    {
        // A missing Rigidbody leaves _rigidbody null, and Hide and waitFrame would then throw.
        TryGetComponent(out _rigidbody);
    }

    /// <summary>
    /// Disable graphic and physics component
    /// Called after grabbing it and placing it on the fork
    /// </summary>
    public void Hide()
    {
        _woodLog.SetActive(false);
        _rigidbody.isKinematic = true;
    }

    public void ResetPosition()
    {
        transform.position = _startReference.position;
        transform.rotation = _startReference.rotation;
        _woodLog.SetActive(true);
        // Physics stays kinematic briefly so the teleport is not undone by collisions or velocity.
        StartCoroutine(waitFrame()); //waiting a short delay for the new position to take effect
    }

    IEnumerator waitFrame()
    {
        yield return new WaitForSeconds(.1f);
        _rigidbody.isKinematic = false;
    }
}
