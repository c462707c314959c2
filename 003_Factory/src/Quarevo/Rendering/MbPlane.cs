using UnityEngine;

namespace Quarevo.Rendering
{
    /// <summary>
    /// Plane given by a normal and a point, with a thickness: the slab of that full thickness
    /// centred on the plane (half of it on each side, e.g. the saw blade's kerf) is "over" the
    /// plane, the side the normal points to is the front and the other one the back.
    /// </summary>
    public class MbPlane
    {
        public enum MbSide
        {
            PS_FRONT,
            PS_BACK,
            PS_OVER
        }

        protected Vector3 mNormal;
        protected Vector3 mPoint;
        protected float   mTickness;

        public MbPlane(Vector3 pNormal, Vector3 pPoint, float pTickness = 0f)
        {
            mNormal = pNormal.normalized;
            mPoint = pPoint;
            mTickness = pTickness;
        }

        /// <summary>
        /// Full thickness of the plane, in the units of its point.
        /// </summary>
        public float Tickness
        {
            get { return mTickness; }
        }

        public Vector3 getNormal()
        {
            return mNormal;
        }

        public Vector3 getPoint()
        {
            return mPoint;
        }

        /// <summary>
        /// Signed distance from the middle of the plane: positive in front, negative behind.
        /// </summary>
        public float getPointDistance(Vector3 pPoint)
        {
            return Vector3.Dot(mNormal, pPoint - mPoint);
        }

        public MbSide getPointSide(Vector3 pPoint)
        {
            return getPointSide(pPoint, 0f);
        }

        /// <summary>
        /// A point no farther than half the thickness plus pEpsilon from the middle of the plane
        /// is over it; a point on a zero-thickness plane is over it.
        /// </summary>
        public MbSide getPointSide(Vector3 pPoint, float pEpsilon)
        {
            float lDistance = getPointDistance(pPoint);
            float lHalfTickness = mTickness / 2f + pEpsilon;

            if (lDistance > lHalfTickness)
                return MbSide.PS_FRONT;
            if (lDistance < -lHalfTickness)
                return MbSide.PS_BACK;
            return MbSide.PS_OVER;
        }

        /// <summary>
        /// Distance along the ray to the middle of the plane; false when the ray runs parallel to
        /// it or moves away from it.
        /// </summary>
        public bool raycast(Ray pRay, out float pDistance)
        {
            return new Plane(mNormal, mPoint).Raycast(pRay, out pDistance);
        }

        /// <summary>
        /// The same plane in the space that pMatrix maps to. Normals go through the inverse
        /// transpose, and the thickness scales as the space does along the normal, so points keep
        /// their side.
        /// </summary>
        public MbPlane transform(Matrix4x4 pMatrix)
        {
            Vector3 lNormal = pMatrix.inverse.transpose.MultiplyVector(mNormal);
            return new MbPlane(lNormal, pMatrix.MultiplyPoint3x4(mPoint), mTickness / lNormal.magnitude);
        }

        /// <summary>
        /// Zero-thickness plane on the front face of the slab, facing the same way.
        /// </summary>
        public MbPlane getFrontPlane()
        {
            return new MbPlane(mNormal, mPoint + mNormal * (mTickness / 2f), 0f);
        }

        /// <summary>
        /// Zero-thickness plane on the back face of the slab, facing away from it: its front is
        /// what lies beyond the slab behind this plane.
        /// </summary>
        public MbPlane getBackPlane()
        {
            return new MbPlane(-mNormal, mPoint - mNormal * (mTickness / 2f), 0f);
        }
    }
}
