/*
 * Holds a conveyor speed and mirrors it into the x component of a force vector, which Start builds
 * from the serialized speed and the property setter keeps in step.
 */
using UnityEngine;

public class WFConveyor : MonoBehaviour
{
    [SerializeField]
    private float m_ConveyorSpeed = __DEFAULT_CONVEYOR_SPEED;
    private const float __DEFAULT_CONVEYOR_SPEED = 2.0F;

    public float conveyorSpeed { get { return m_ConveyorSpeed; }
        set {
            m_ConveyorSpeed = value;
            // Only x is updated, so the y and z set in Start stay zero.
            m_Force.x = value;
        } }

    private Vector3 m_Force;
    // Use this for initialization
    private void Start()
    {
        m_Force = new Vector3(m_ConveyorSpeed, 0, 0);
    }

    private void Update()
    {

    }

    void OnCollisionStay(Collision collision)
    {
    }
}
