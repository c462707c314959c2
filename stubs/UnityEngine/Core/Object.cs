// Stand-in for the Unity engine: the base of engine objects (look-ups, Destroy, Instantiate as a copy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private static int s_NextId = 1;
        private readonly int mId = s_NextId++;
        private string mName;
        internal bool mDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }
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
        public static void DestroyImmediate(Object pObject) { Engine.Destroy(pObject, true); }
        public static void DontDestroyOnLoad(Object pObject) { Engine.DontDestroyOnLoad(pObject); }

        public static T Instantiate<T>(T pOriginal) where T : Object { return (T)Engine.Instantiate(pOriginal, null, false); }
        /// <summary>
        /// Only these two Instantiate overloads exist here. Unity also has overloads that take a
        /// position and rotation, or a flag for keeping world space under the parent.
        /// </summary>
        public static T Instantiate<T>(T pOriginal, Transform pParent) where T : Object { return (T)Engine.Instantiate(pOriginal, pParent, false); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T FindObjectOfType<T>(bool pIncludeInactive) where T : Object { return (T)Engine.FindObjects(typeof(T), pIncludeInactive).FirstOrDefault(); }
        public static Object FindObjectOfType(Type pType) { return Engine.FindObjects(pType, false).FirstOrDefault(); }
        public static T FindFirstObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
    }
}
