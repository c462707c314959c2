/*
 * Plays the slabber particles and cutting sound while a collider tagged Wood enters this trigger
 * with the slabber engaged, and stops them when it leaves under the same condition. The particles
 * are stopped at Start so they stay off until the first cut.
 */
using UnityEngine;

public class SlabberPartlclesController : MonoBehaviour
{
    [SerializeField]
    private Transform _slabberFX;

    [SerializeField]
    private SawmillController _sawController;

    private void Start()
    {
        _slabberFX.GetComponent<ParticleSystem>().Stop();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Wood") && _sawController._slabberEngaged)
        {
            _slabberFX.GetComponent<ParticleSystem>().Play();
            GameManager.instance.PlaySlabberCut(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Wood") && _sawController._slabberEngaged)
        {
            _slabberFX.GetComponent<ParticleSystem>().Stop();
            GameManager.instance.PlaySlabberCut(false);
        }
    }

    public void SetParticles(bool value)
    {
        // Stops the particles whatever value is passed.
        _slabberFX.GetComponent<ParticleSystem>().Stop();
    }
}
