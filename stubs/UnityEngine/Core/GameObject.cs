// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal Scene mScene;
        private Transform mTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string pName, params Type[] pComponents)
        {
            name = pName;
            mScene = Engine.SceneForNewObjects();
            mTransform = (Transform)Engine.AttachComponent(this, typeof(Transform), false);
            Engine.Register(this);
            foreach (var lType in pComponents) AddComponent(lType);
        }
        internal GameObject(string pName, bool pRectTransform)
        {
            name = pName;
            mScene = Engine.SceneForNewObjects();
            mTransform = (Transform)Engine.AttachComponent(this, pRectTransform ? typeof(RectTransform) : typeof(Transform), false);
            Engine.Register(this);
        }

        public Transform transform { get { return mTransform; } internal set { mTransform = value; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy { get { return !mDestroyed && mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag is set that is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, with no check against Unity's range of 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Scene scene { get { return mScene; } }

        public void SetActive(bool pValue) { Engine.SetActive(this, pValue); }
        /// <summary>
        /// CompareTag only compares the strings here, so an undefined tag simply gives false. Unity
        /// reports an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string pTag) { return tag == pTag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type pType) { return Engine.AttachComponent(this, pType, true); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type pType) { return mComponents.FirstOrDefault(c => c && pType.IsInstanceOfType(c)); }
        public Component GetComponent(string pType) { return mComponents.FirstOrDefault(c => c && c.GetType().Name == pType); }
        public bool TryGetComponent<T>(out T pComponent) { pComponent = GetComponent<T>(); return pComponent != null; }
        public T[] GetComponents<T>() { return mComponents.Where(c => c && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type pType) { return mComponents.Where(c => c && pType.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool pIncludeInactive) { return GetComponentsInChildren<T>(pIncludeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type pType) { return GetComponentsInChildren(pType, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool pIncludeInactive) { return GetComponentsInChildren(typeof(T), pIncludeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(List<T> pResult) { pResult.Clear(); pResult.AddRange(GetComponentsInChildren<T>(false)); }
        public void GetComponentsInChildren<T>(bool pIncludeInactive, List<T> pResult) { pResult.Clear(); pResult.AddRange(GetComponentsInChildren<T>(pIncludeInactive)); }
        public Component[] GetComponentsInChildren(Type pType, bool pIncludeInactive)
        {
            var lResult = new List<Component>();
            if (!pIncludeInactive && !activeInHierarchy) return lResult.ToArray();
            lResult.AddRange(GetComponents(pType));
            foreach (Transform lChild in mTransform) lResult.AddRange(lChild.gameObject.GetComponentsInChildren(pType, pIncludeInactive));
            return lResult.ToArray();
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T GetComponentInParent<T>(bool pIncludeInactive) { return GetComponentsInParent<T>(pIncludeInactive).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool pIncludeInactive = false)
        {
            var lResult = new List<T>();
            for (var lCurrent = mTransform; lCurrent != null; lCurrent = lCurrent.parent)
                if (pIncludeInactive || lCurrent.gameObject.activeInHierarchy) lResult.AddRange(lCurrent.gameObject.GetComponents<T>());
            return lResult.ToArray();
        }

        public static GameObject Find(string pName) { return Engine.Find(pName); }

        /// <summary>A primitive holds its mesh (a unit shape), a renderer and a collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType pType)
        {
            var lObject = new GameObject(pType.ToString());
            lObject.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(pType);
            lObject.AddComponent<MeshRenderer>();
            switch (pType)
            {
                case PrimitiveType.Sphere: lObject.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: lObject.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: lObject.AddComponent<BoxCollider>(); break;
                // Cylinder, Plane and Quad all reach this default and get a MeshCollider. Unity
                // gives its cylinder primitive a CapsuleCollider instead.
                default: lObject.AddComponent<MeshCollider>(); break;
            }
            return lObject;
        }
    }

    public partial class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mAwoken, mStarted, mEnableCalled;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject?.transform; } }
        public override string name { get { return mGameObject != null ? mGameObject.name : base.name; } set { if (mGameObject != null) mGameObject.name = value; else base.name = value; } }
        public bool CompareTag(string pTag) { return mGameObject.CompareTag(pTag); }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type pType) { return mGameObject.GetComponent(pType); }
        public Component GetComponent(string pType) { return mGameObject.GetComponent(pType); }
        public bool TryGetComponent<T>(out T pComponent) { return mGameObject.TryGetComponent(out pComponent); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type pType) { return mGameObject.GetComponents(pType); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool pIncludeInactive) { return mGameObject.GetComponentInChildren<T>(pIncludeInactive); }
        public Component GetComponentInChildren(Type pType) { return mGameObject.GetComponentInChildren(pType); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool pIncludeInactive) { return mGameObject.GetComponentsInChildren<T>(pIncludeInactive); }
        public void GetComponentsInChildren<T>(List<T> pResult) { mGameObject.GetComponentsInChildren(pResult); }
        public void GetComponentsInChildren<T>(bool pIncludeInactive, List<T> pResult) { mGameObject.GetComponentsInChildren(pIncludeInactive, pResult); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool pIncludeInactive) { return mGameObject.GetComponentInParent<T>(pIncludeInactive); }
        public T[] GetComponentsInParent<T>(bool pIncludeInactive = false) { return mGameObject.GetComponentsInParent<T>(pIncludeInactive); }
    }

    public partial class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { Engine.SetEnabled(this, value); } }
        public bool isActiveAndEnabled { get { return mEnabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator pRoutine) { return Engine.StartCoroutine(this, pRoutine); }
        /// <summary>
        /// Coroutines can only be stopped by their Coroutine handle here. Unity also has
        /// StopCoroutine overloads for an IEnumerator or a method name, and StopAllCoroutines.
        /// </summary>
        public void StopCoroutine(Coroutine pRoutine) { Engine.StopCoroutine(this, pRoutine); }
        public static void print(object pMessage) { Debug.Log(pMessage); }
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type pType)
        {
            var lObject = (ScriptableObject)Activator.CreateInstance(pType, true);
            lObject.name = "";
            Engine.EnableAsset(lObject);
            return lObject;
        }
    }
}
