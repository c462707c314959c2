/*
 * Turns an object every frame so it faces the same way as a camera (the assigned one, or
 * Camera.main when none is set), which keeps it parallel to the view plane.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbBillboardComponent : MonoBehaviour
    {
        public Camera m_Camera = null;
        public bool m_ReverseFace = false;
        public Vector3 m_Up = Vector3.up; //use this when the normal up direction is the y axis

        void Start()
        {
            Update();
        }

        void Update()
        {
            LookAt(transform, m_Camera == null ? Camera.main : m_Camera, m_ReverseFace, m_Up);
        }

        public static void LookAt(Transform pBillboard, Camera pTarget, bool pReverseFace, Vector3 pUp)
        {
            if (pTarget != null)
            {
                // The object looks along the camera's forward, or its back when reversed, from its
                // own position, and uses the camera-rotated pUp as its up; with no camera, nothing
                // turns.
                pBillboard.LookAt(pBillboard.position + (pTarget.transform.rotation * (pReverseFace ? Vector3.back : Vector3.forward)),
                                    pTarget.transform.rotation * pUp);
            }
        }

        public static void LookAt(Transform pBillboard, Camera pTarget)
        {
            LookAt(pBillboard, pTarget, false, Vector3.up);
        }
    }
}
