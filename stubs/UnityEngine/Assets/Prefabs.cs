// Stand-in for the Unity engine: prefabs under Resources. A prefab is a file "<name>.prefab" holding
// the object tree in JSON, as plain as the code needs:
//   { "name": "billon", "position": [0,0,0], "rotation": [0,90,0], "scale": [1,1,1], "active": true,
//     "tag": "", "layer": 0,
//     "components": [ { "type": "MeshFilter", "primitive": "Cube" }, { "type": "MeshRenderer" },
//                     { "type": "Animation", "clips": [ { "name": "open", "wrapMode": "ClampForever",
//                        "curves": [ { "path": "door", "property": "localPosition.x", "keys": [[0,0],[1,2]] } ] } ] },
//                     { "type": "Some.Project.Component", "fields": { "m_Speed": 2, "m_Target": "@door" } } ],
//     "children": [ { "name": "door" } ] }
// A curve's key is [time, value] (flat tangents, as Unity's Keyframe(time, value)) or [time, value, in, out].
// A component type is found by its full or short name in the loaded assemblies; a field value
// "@path" names an object of the prefab by its path from the root (its component of the field's type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Builds the prefab that the JSON describes (outside the scenes).</summary>
        public static GameObject LoadPrefab(string pJson)
        {
            var lDescription = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(pJson);
            var lFields = new List<Action>();
            var lRoot = MakePrefab(() => BuildObject(lDescription, null, lFields, null));
            foreach (var lSet in lFields) lSet();
            return lRoot;
        }

        private static GameObject BuildObject(Dictionary<string, object> pDescription, Transform pParent, List<Action> pFields, GameObject pRoot)
        {
            var lObject = new GameObject(Text(pDescription, "name", "GameObject"));
            pRoot = pRoot ?? lObject;
            if (pParent != null) lObject.transform.SetParent(pParent, false);
            if (pDescription.TryGetValue("position", out var p)) lObject.transform.localPosition = Vector(p);
            if (pDescription.TryGetValue("rotation", out var r)) lObject.transform.localEulerAngles = Vector(r);
            if (pDescription.TryGetValue("scale", out var s)) lObject.transform.localScale = Vector(s);
            if (pDescription.TryGetValue("tag", out var t)) lObject.tag = (string)t;
            if (pDescription.TryGetValue("layer", out var l)) lObject.layer = Convert.ToInt32(l);
            if (pDescription.TryGetValue("active", out var a)) lObject.mActiveSelf = (bool)a;
            foreach (Dictionary<string, object> lDescription in List(pDescription, "components")) AddComponent(lObject, lDescription, pFields, pRoot);
            foreach (Dictionary<string, object> lChild in List(pDescription, "children")) BuildObject(lChild, lObject.transform, pFields, pRoot);
            return lObject;
        }

        private static void AddComponent(GameObject pObject, Dictionary<string, object> pDescription, List<Action> pFields, GameObject pRoot)
        {
            string lTypeName = Text(pDescription, "type", "");
            var lType = FindType(lTypeName);
            if (lType == null) { Debug.LogError("Prefab " + pRoot.name + ": no component type " + lTypeName); return; }
            // Unity gives each GameObject exactly one Transform, so a "Transform" entry reuses the
            // object's own transform rather than adding a second one.
            var lComponent = pObject.GetComponent(lType) != null && lType == typeof(Transform) ? pObject.transform : pObject.AddComponent(lType);
            if (lComponent is MeshFilter lFilter && pDescription.TryGetValue("primitive", out var lPrimitive)) lFilter.sharedMesh = Mesh.Primitive((PrimitiveType)Enum.Parse(typeof(PrimitiveType), (string)lPrimitive));
            if (lComponent is Animation lAnimation)
                foreach (Dictionary<string, object> lClipDescription in List(pDescription, "clips"))
                {
                    var lClip = new AnimationClip { name = Text(lClipDescription, "name", "clip") };
                    if (lClipDescription.TryGetValue("wrapMode", out var w)) lClip.wrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), (string)w);
                    // Here a clip's length can be set from the JSON; in Unity,
                    // AnimationClip.length is read-only and follows from the clip's curves.
                    if (lClipDescription.TryGetValue("length", out var len)) lClip.length = Convert.ToSingle(len, CultureInfo.InvariantCulture);
                    foreach (Dictionary<string, object> lCurve in List(lClipDescription, "curves"))
                        lClip.SetCurve(Text(lCurve, "path", ""), typeof(Transform), Text(lCurve, "property", ""),
                            new AnimationCurve(List(lCurve, "keys").Cast<object[]>().Select(k => k.Select(x => Convert.ToSingle(x, CultureInfo.InvariantCulture)).ToArray())
                                .Select(k => k.Length > 3 ? new Keyframe(k[0], k[1], k[2], k[3]) : new Keyframe(k[0], k[1])).ToArray()));
                    lAnimation.AddClip(lClip, lClip.name);
                }
            if (pDescription.TryGetValue("fields", out var lFieldValues))
                foreach (var lPair in (Dictionary<string, object>)lFieldValues)
                    pFields.Add(() => SetFromJson(lComponent, lPair.Key, lPair.Value, pRoot));
        }

        private static void SetFromJson(object pTarget, string pName, object pValue, GameObject pRoot)
        {
            Type lFieldType = null;
            // Any instance field matches here, private ones too, whether or not they carry
            // SerializeField, and so does any public property. Unity's prefab serialization fills
            // only public fields and SerializeField fields, never properties.
            for (var lType = pTarget.GetType(); lType != null && lFieldType == null; lType = lType.BaseType)
                lFieldType = lType.GetField(pName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.FieldType
                    ?? lType.GetProperty(pName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)?.PropertyType;
            if (lFieldType == null) { Debug.LogError("Prefab " + pRoot.name + ": no field " + pName + " on " + pTarget.GetType().Name); return; }
            object lValue = Value(lFieldType, pValue, pRoot);
            var lProperty = pTarget.GetType().GetProperty(pName, BindingFlags.Instance | BindingFlags.Public);
            if (lProperty != null && lProperty.CanWrite) lProperty.SetValue(pTarget, lValue);
            else Set(pTarget, pName, lValue);
        }

        private static object Value(Type pType, object pValue, GameObject pRoot)
        {
            if (pValue is string lText && lText.StartsWith("@") && typeof(Object).IsAssignableFrom(pType))
            {
                var lTarget = lText.Length == 1 ? pRoot.transform : pRoot.transform.Find(lText.Substring(1));
                if (lTarget == null) return null;
                return pType == typeof(GameObject) ? (object)lTarget.gameObject : lTarget.GetComponent(pType);
            }
            if (pType.IsEnum) return Enum.Parse(pType, (string)pValue);
            if (pType == typeof(Vector3)) return Vector(pValue);
            if (pType == typeof(Vector2)) { var v = Vector(pValue); return new Vector2(v.x, v.y); }
            if (pType == typeof(Color)) { var c = ((object[])pValue).Select(x => Convert.ToSingle(x, CultureInfo.InvariantCulture)).ToArray(); return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f); }
            if (pType.IsArray && pValue is object[] lItems)
            {
                var lArray = Array.CreateInstance(pType.GetElementType(), lItems.Length);
                for (int i = 0; i < lItems.Length; i++) lArray.SetValue(Value(pType.GetElementType(), lItems[i], pRoot), i);
                return lArray;
            }
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>) && pValue is object[] lList)
            {
                var lResult = (IList)Activator.CreateInstance(pType);
                foreach (var lItem in lList) lResult.Add(Value(pType.GetGenericArguments()[0], lItem, pRoot));
                return lResult;
            }
            return Convert.ChangeType(pValue, pType, CultureInfo.InvariantCulture);
        }

        private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
        internal static Type FindType(string pName)
        {
            lock (sTypes)
            {
                if (sTypes.TryGetValue(pName, out var lCached)) return lCached;
                Type lFound = null;
                foreach (var lAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] lTypes;
                    try { lTypes = lAssembly.GetTypes(); } catch (ReflectionTypeLoadException e) { lTypes = e.Types.Where(x => x != null).ToArray(); }
                    lFound = lTypes.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == pName || x.Name == pName));
                    if (lFound != null) break;
                }
                return sTypes[pName] = lFound;
            }
        }

        private static string Text(Dictionary<string, object> pDescription, string pKey, string pDefault) { return pDescription.TryGetValue(pKey, out var v) ? (string)v : pDefault; }
        private static IEnumerable<object> List(Dictionary<string, object> pDescription, string pKey) { return pDescription.TryGetValue(pKey, out var v) ? (object[])v : new object[0]; }
        private static Vector3 Vector(object pValue) { var v = ((object[])pValue).Select(x => Convert.ToSingle(x, CultureInfo.InvariantCulture)).ToArray(); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f); }
    }
}
