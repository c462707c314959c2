// Stand-in for the Unity engine: the base of engine objects (look-ups, Destroy, Instantiate as a copy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None, InstanceID }
    public enum FindObjectsInactive { Exclude, Include }

    public partial class Object
    {
        private static int s_NextId = 1;
        private readonly int mId = s_NextId++;
        private string mName;
        internal bool mDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return mId; }
        public override int GetHashCode() { return mId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && mDestroyed); }
        public override string ToString() { return mName + " (" + GetType().FullName + ")"; }

        public static implicit operator bool(Object pObject) { return !ReferenceEquals(pObject, null) && !pObject.mDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool lANull = ReferenceEquals(a, null) || a.mDestroyed, lBNull = ReferenceEquals(b, null) || b.mDestroyed;
            if (lANull || lBNull) return lANull && lBNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object pObject) { Engine.Destroy(pObject, false); }
        public static void Destroy(Object pObject, float pDelay) { Engine.DestroyDelayed(pObject, pDelay); }
        public static void DestroyImmediate(Object pObject) { Engine.Destroy(pObject, true); }
        public static void DestroyImmediate(Object pObject, bool pAllowDestroyingAssets) { Engine.Destroy(pObject, true); }
        public static void DontDestroyOnLoad(Object pObject) { Engine.DontDestroyOnLoad(pObject); }

        public static T Instantiate<T>(T pOriginal) where T : Object { return (T)Engine.Instantiate(pOriginal, null, false); }
        public static T Instantiate<T>(T pOriginal, Transform pParent) where T : Object { return (T)Engine.Instantiate(pOriginal, pParent, false); }
        public static T Instantiate<T>(T pOriginal, Transform pParent, bool pWorldPositionStays) where T : Object { return (T)Engine.Instantiate(pOriginal, pParent, pWorldPositionStays); }
        public static T Instantiate<T>(T pOriginal, Vector3 pPosition, Quaternion pRotation) where T : Object { return Instantiate(pOriginal, pPosition, pRotation, null); }
        public static T Instantiate<T>(T pOriginal, Vector3 pPosition, Quaternion pRotation, Transform pParent) where T : Object
        {
            var lCopy = (T)Engine.Instantiate(pOriginal, pParent, false);
            var lTransform = Engine.GameObjectOf(lCopy)?.transform;
            if (lTransform != null) { lTransform.position = pPosition; lTransform.rotation = pRotation; }
            return lCopy;
        }
        public static Object Instantiate(Object pOriginal) { return Engine.Instantiate(pOriginal, null, false); }
        public static Object Instantiate(Object pOriginal, Transform pParent) { return Engine.Instantiate(pOriginal, pParent, false); }
        public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation) { return Instantiate<Object>(pOriginal, pPosition, pRotation, null); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T FindObjectOfType<T>(bool pIncludeInactive) where T : Object { return (T)Engine.FindObjects(typeof(T), pIncludeInactive).FirstOrDefault(); }
        public static Object FindObjectOfType(Type pType) { return Engine.FindObjects(pType, false).FirstOrDefault(); }
        public static T FindFirstObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }
        public static T FindFirstObjectByType<T>(FindObjectsInactive pInactive) where T : Object { return FindObjectOfType<T>(pInactive == FindObjectsInactive.Include); }
        public static T FindAnyObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
        public static T[] FindObjectsOfType<T>(bool pIncludeInactive) where T : Object { return Engine.FindObjects(typeof(T), pIncludeInactive).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type pType) { return Engine.FindObjects(pType, false).ToArray(); }
        public static T[] FindObjectsByType<T>(FindObjectsSortMode pSort) where T : Object { return FindObjectsOfType<T>(); }
        public static T[] FindObjectsByType<T>(FindObjectsInactive pInactive, FindObjectsSortMode pSort) where T : Object { return FindObjectsOfType<T>(pInactive == FindObjectsInactive.Include); }
    }
}
