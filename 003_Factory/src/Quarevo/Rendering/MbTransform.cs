/*
 * Stores a snapshot of a GameObject's position, rotation and scale and can write it back, either
 * in local space or with world position and rotation. Local and World take the snapshot, setLocal
 * and setWorld apply it, and the ToString overloads print it.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbTransform
    {
        public MbTransform() : this(Vector3.zero, Quaternion.identity, Vector3.one)
        { }

        /// <summary>
        /// Protected, so instances come from the parameterless constructor or from the Local and
        /// World factories.
        /// </summary>
        protected MbTransform(Vector3 pT, Quaternion pR, Vector3 pS)
        {
            T = pT;
            R = pR;
            S = pS;
        }

        public static MbTransform Local( GameObject pGO )
        {
            // A null object gives the identity transform: zero position, no rotation and unit
            // scale.
            if( pGO != null )
            {
                return new MbTransform( pGO.transform.localPosition,
                                        pGO.transform.localRotation,
                                        pGO.transform.localScale );
            }
            else
            {
                return new MbTransform();
            }
        }

        public void setLocal( GameObject pGO )
        {
            // pGO must not be null, because unlike Local and World the setters do not check it.
            pGO.transform.localPosition = T;
            pGO.transform.localRotation = R;
            pGO.transform.localScale = S;
        }

        public static MbTransform World( GameObject pGO )
        {
            if( pGO != null )
            {
                // Only position and rotation are in world space; scale is read and restored as
                // localScale.
                return new MbTransform( pGO.transform.position,
                                        pGO.transform.rotation,
                                        pGO.transform.localScale );
            }
            else
            {
                return new MbTransform();
            }
        }

        public void setWorld( GameObject pGO )
        {
            pGO.transform.position = T;
            pGO.transform.rotation = R;
            pGO.transform.localScale = S;
        }

        public string ToString( string pFormat )
        {
            // Rotation is printed as Euler angles, which Unity reports from 0 to 360, so a turn of
            // -90 degrees shows as 270.
            return string.Format(
                "(T: ({0}, {1}, {2}), R: ({3}, {4}, {5}), S: ({6}, {7}, {8}))",
                T.x.ToString(pFormat),
                T.y.ToString(pFormat),
                T.z.ToString(pFormat),
                R.eulerAngles.x.ToString(pFormat),
                R.eulerAngles.y.ToString(pFormat),
                R.eulerAngles.z.ToString(pFormat),
                S.x.ToString(pFormat),
                S.y.ToString(pFormat),
                S.z.ToString(pFormat ) );
        }

        public override string ToString()
        {
            // Each value gets one decimal, so position (1.26, 0, 2) prints as (T: (1.3, 0.0, 2.0),
            // ...).
            return string.Format(
                "(T: ({0:F1}, {1:F1}, {2:F1}), R: ({3:F1}, {4:F1}, {5:F1}), S: ({6:F1}, {7:F1}, {8:F1}))",
                T.x,
                T.y,
                T.z,
                R.eulerAngles.x,
                R.eulerAngles.y,
                R.eulerAngles.z,
                S.x,
                S.y,
                S.z );
        }

        public Vector3 T;
        public Quaternion R;
        public Vector3 S;
    }
}
