// Stand-in for the Unity engine: the Transform hierarchy, with world and local position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Vector3 mLocalPosition = Vector3.zero;
        private Quaternion mLocalRotation = Quaternion.identity;
        private Vector3 mLocalScale = Vector3.one;

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int pIndex) { return mChildren[pIndex]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(mChildren).GetEnumerator(); }
        /// <summary>
        /// A root always gives 0 here, unlike Unity, where a root's index is its place among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return mParent != null ? mParent.mChildren.IndexOf(this) : 0; }
        /// <summary>
        /// Does nothing on a root, unlike Unity, which reorders the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int pIndex) { if (mParent == null) return; mParent.mChildren.Remove(this); mParent.mChildren.Insert(Mathf.Clamp(pIndex, 0, mParent.mChildren.Count), this); }

        public void SetParent(Transform pParent) { SetParent(pParent, true); }
        public void SetParent(Transform pParent, bool pWorldPositionStays)
        {
            Vector3 lPosition = position; Quaternion lRotation = rotation; Vector3 lScale = lossyScale;
            mParent?.mChildren.Remove(this);
            mParent = pParent;
            mParent?.mChildren.Add(this);
            Engine.ParentChanged(this);
            if (pWorldPositionStays)
            {
                position = lPosition; rotation = lRotation;
                var lParentScale = mParent != null ? mParent.lossyScale : Vector3.one;
                mLocalScale = new Vector3(Div(lScale.x, lParentScale.x), Div(lScale.y, lParentScale.y), Div(lScale.z, lParentScale.z));
            }
        }
        private static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform Find(string pPath)
        {
            var lCurrent = this;
            foreach (var lPart in pPath.Split('/'))
            {
                Transform lNext = null;
                foreach (var c in lCurrent.mChildren) if (c.name == lPart) { lNext = c; break; }
                if (lNext == null) return null;
                lCurrent = lNext;
            }
            return lCurrent;
        }

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
        public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

        public Matrix4x4 localToWorldMatrix { get { var m = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale); return mParent == null ? m : mParent.localToWorldMatrix * m; } }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        /// <summary>The world box that holds a local box's eight corners once transformed.</summary>
        internal Bounds TransformBounds(Bounds pLocal)
        {
            var lResult = new Bounds(TransformPoint(pLocal.center), Vector3.zero);
            for (int i = 0; i < 8; i++) lResult.Encapsulate(TransformPoint(pLocal.center + Vector3.Scale(pLocal.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return lResult;
        }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space pSpace) { position += pSpace == Space.World ? t : TransformDirection(t); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(float x, float y, float z, Space pSpace) { Translate(new Vector3(x, y, z), pSpace); }
        public void Translate(Vector3 t, Transform pRelativeTo) { position += pRelativeTo != null ? pRelativeTo.TransformDirection(t) : t; }
        public void Rotate(Vector3 pEuler) { Rotate(pEuler, Space.Self); }
        public void Rotate(Vector3 pEuler, Space pSpace)
        {
            var q = Quaternion.Euler(pEuler);
            if (pSpace == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space pSpace) { Rotate(new Vector3(x, y, z), pSpace); }
        public void Rotate(Vector3 pAxis, float pAngle) { Rotate(pAxis, pAngle, Space.Self); }
        public void Rotate(Vector3 pAxis, float pAngle, Space pSpace)
        {
            if (pSpace == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(pAngle, pAxis);
            else rotation = Quaternion.AngleAxis(pAngle, pAxis) * rotation;
        }
        public void RotateAround(Vector3 pPoint, Vector3 pAxis, float pAngle)
        {
            var q = Quaternion.AngleAxis(pAngle, pAxis);
            position = pPoint + q * (position - pPoint);
            rotation = q * rotation;
        }
        public void LookAt(Transform pTarget) { LookAt(pTarget.position, Vector3.up); }
        public void LookAt(Vector3 pTarget) { LookAt(pTarget, Vector3.up); }
        public void LookAt(Vector3 pTarget, Vector3 pUp) { var d = pTarget - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, pUp); }
    }

    /// <summary>The UI rectangle: a Transform with anchors and a size.</summary>
    public partial class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The rect comes from sizeDelta and pivot alone, unlike Unity, where sizeDelta equals the
        /// size only when the anchors meet at one point; otherwise the parent's rect and the
        /// anchors also set the size.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }
}
