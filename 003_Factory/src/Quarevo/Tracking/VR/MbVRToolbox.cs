/*
 * Builds an off-axis perspective projection so a camera at any position renders correctly onto a
 * fixed rectangular screen. The screen is the target's unit quad in its local XZ plane, with size
 * and placement taken from the target transform. Projection, rotation into screen axes and the eye
 * translation are merged into the projection matrix, and the view matrix is reset.
 */
using System;
using UnityEngine;
using Quarevo.Rendering;

namespace Quarevo.Tracking.VR
{
    /// <summary>
    /// VR toolbox tools.
    /// </summary>
    public class MbVRToolbox
    {
        /**
         * Update camera projection to match off-axis display mode.
         * \param pCam                  Camera to update the projection from.
         * \param pTarget               Target screen.
         * \param pEstimateViewFrustum  If enable, then estimate rotation and field of view of the frustum to match the screen.
         */
        public static void UpdateCameraProjection(Camera pCam, Transform pTarget, bool pEstimateViewFrustum)
        {
            // A null camera leaves it unchanged; pTarget is used without a check.
            if(pCam != null)
            {
                // pa, pb and pc are the screen's lower-left, lower-right and upper-left corners in
                // world space.
                Vector3 pa = pTarget.TransformPoint(-0.5f, 0.0f, -0.5f);
                Vector3 pb = pTarget.TransformPoint( 0.5f, 0.0f, -0.5f);
                Vector3 pc = pTarget.TransformPoint(-0.5f, 0.0f,  0.5f);
                Vector3 pe = pCam.transform.position;
                float n = pCam.nearClipPlane;
                float f = pCam.farClipPlane;


                // vr and vu are the screen's right and up axes, and vn is the screen normal.
                Vector3 vr = pb - pa;
                Vector3 vu = pc - pa;

                vr.Normalize();
                vu.Normalize();

                Vector3 vn = -Vector3.Cross(vr, vu);
                vn.Normalize();

                Vector3 va, vb, vc;
                va = pa - pe;
                vb = pb - pe;
                vc = pc - pe;

                // d is the eye's distance to the screen plane. l, r, b and t are the screen edges
                // scaled onto the near plane. Example: edges 1 unit left and right of the eye, d =
                // 1 and n = 0.1 give l = -0.1 and r = 0.1.
                float d = -Vector3.Dot(va, vn);
                float l, r, b, t;
                l = Vector3.Dot(vr, va) * n / d;
                r = Vector3.Dot(vr, vb) * n / d;
                b = Vector3.Dot(vu, va) * n / d;
                t = Vector3.Dot(vu, vc) * n / d;


                // This is an asymmetric frustum matrix; P[3,2] = -1 sets up the perspective
                // divide.
                Matrix4x4 P = Matrix4x4.zero;
                P[0, 0] = 2.0f * n / (r - l);
                P[0, 1] = 0.0f;
                P[0, 2] = (r + l) / (r - l);
                P[0, 3] = 0.0f;

                P[1, 0] = 0.0f;
                P[1, 1] = 2.0f * n / (t - b);
                P[1, 2] = (t + b) / (t - b);
                P[1, 3] = 0.0f;

                P[2, 0] = 0.0f;
                P[2, 1] = 0.0f;
                P[2, 2] = (f + n) / (n - f);
                P[2, 3] = 2.0f * f * n / (n - f);

                P[3, 0] = 0.0f;
                P[3, 1] = 0.0f;
                P[3, 2] = -1.0f;
                P[3, 3] = 0.0f;


                // Rows vr, vu and vn rotate world directions into screen-aligned axes.
                Matrix4x4 M = Matrix4x4.zero;
                M[0, 0] = vr.x;
                M[0, 1] = vr.y;
                M[0, 2] = vr.z;
                M[0, 3] = 0.0f;

                M[1, 0] = vu.x;
                M[1, 1] = vu.y;
                M[1, 2] = vu.z;
                M[1, 3] = 0.0f;

                M[2, 0] = vn.x;
                M[2, 1] = vn.y;
                M[2, 2] = vn.z;
                M[2, 3] = 0.0f;

                M[3, 0] = 0.0f;
                M[3, 1] = 0.0f;
                M[3, 2] = 0.0f;
                M[3, 3] = 1.0f;


                // Moves the eye to the origin.
                Matrix4x4 T = Matrix4x4.zero;
                T[0, 0] = 1.0f;
                T[0, 1] = 0.0f;
                T[0, 2] = 0.0f;
                T[0, 3] = -pe.x;

                T[1, 0] = 0.0f;
                T[1, 1] = 1.0f;
                T[1, 2] = 0.0f;
                T[1, 3] = -pe.y;

                T[2, 0] = 0.0f;
                T[2, 1] = 0.0f;
                T[2, 2] = 1.0f;
                T[2, 3] = -pe.z;

                T[3, 0] = 0.0f;
                T[3, 1] = 0.0f;
                T[3, 2] = 0.0f;
                T[3, 3] = 1.0f;


                // The whole world-to-clip transform sits in the projection, so the view matrix
                // becomes identity and nothing is applied twice.
                pCam.projectionMatrix = P * M * T;
                pCam.worldToCameraMatrix = Matrix4x4.identity;

                if(pEstimateViewFrustum)
                {
                    // Aims the camera at the midpoint of pb and pc. vu and vr are normalized, so
                    // the atan argument is 2/|va|, and 57.29578 converts radians to degrees.
                    // Example: |va| = 2 gives atan(1) ≈ 45°.
                    pCam.transform.rotation = Quaternion.LookRotation(0.5f * (pb + pc) - pe, vu);
                    if(pCam.aspect >= 1.0f)
                        pCam.fieldOfView = 57.29578f * Mathf.Atan((vu.magnitude + vr.magnitude) / va.magnitude);
                    else
                        pCam.fieldOfView = 57.29578f / pCam.aspect * Mathf.Atan((vu.magnitude + vr.magnitude) / va.magnitude);
                }
            }
        }
    }
}
