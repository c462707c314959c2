/*
 * Tells the parent SawmillController when the claws' trigger touches or leaves a collider whose
 * attached rigidbody has a CuttableWoodLog, which stops the claws from lowering.
 */
using UnityEngine;

public class TriggerClaws : MonoBehaviour
{
    private SawmillController _sawmill;

    void Start()
    {
        _sawmill = GetComponentInParent<SawmillController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders without an attached rigidbody give null here and are ignored.
        if (other.attachedRigidbody?.GetComponent<CuttableWoodLog>() != null)
        {
            _sawmill.clawsHitLog = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody?.GetComponent<CuttableWoodLog>() != null)
        {
            _sawmill.clawsHitLog = false;
        }
    }
}
