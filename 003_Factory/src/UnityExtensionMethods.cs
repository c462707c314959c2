using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class UnityExtensionMethods {

    /**
     * Will toggle a MonoBehaviour (enabled/disabled)
    **/
    public static void Toggle(this MonoBehaviour monoBehaviour) => monoBehaviour.enabled = !monoBehaviour.enabled;
    
    /**
     * Will toggle a GameObject (active/inactive)
    **/
    public static void Toggle(this GameObject gameObject) => gameObject.SetActive(!gameObject.activeSelf);

    /**
     * Will return a new Vector3 with an inversed value of his source
    **/
    public static Vector3 Inverse(this Vector3 vector) => vector * -1;

    /**
     * Will get a distance between a Transform and his target
    **/
    public static float Distance(this Transform transform, Transform target) => Vector3.Distance(transform.position, target.position);
    
    /**
     * Will return the local rotation right direction
    **/
    public static Vector3 localRight(this Transform transform) => transform.localRotation * Vector3.right;
    
    /**
     * Will return a boolean indicating if the value is in a min and max range
    **/
    public static bool IsInRange(this float value, float min, float max) => value >= min && value <= max;
    
    /**
     * Will return a boolean indicating if the value is in a min and max range
    **/
    public static bool IsInRange(this int value, int min, int max) => value >= min && value <= max;
    
    /**
     * Will return a boolean indicating if the value is in a min and max range
    **/
    public static bool IsInRange(this double value, double min, double max) => value >= min && value <= max;
    
    /**
     * Will add values to an IList
    **/
    public static void Add<T>(this IList<T> list, params T[] values) {
        for (int i = 0; i < values.Length; ++i) list.Add(values[i]);
    }
    
    /**
     * Will add values to an IList
    **/
    public static void Add<T>(this IList<T> list, List<T> values) {
        for (int i = 0; i < values.Count; ++i) list.Add(values[i]);
    }

    /**
     * Will add values to an IDictionary
    **/
    public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionnary, params KeyValuePair<TKey, TValue>[] pairs) {
        for (int i = 0; i < pairs.Length; ++i) dictionnary.Add(pairs[i]);
    }

    /// <summary>
    /// One cached instance is reused by every end-of-frame call, which avoids allocating a new
    /// yield instruction each time.
    /// </summary>
    private static WaitForEndOfFrame s_WaitForEndOfFrame = new WaitForEndOfFrame();
    /// <summary>
    /// The action runs one frame step later, after rendering, and the null check means a null
    /// action just ends the coroutine.
    /// </summary>
    private static IEnumerator __ExecAtEndOfFrame(UnityAction call) {
        yield return s_WaitForEndOfFrame;

        call?.Invoke();
    }

    /**
     * Will execute a method at the end of the frame
     * 
     * @example:
     * <code>
     * ExecuteAtEndOfFrame(() => Debug.Log("I'm done!"));
     * </code>
    */
    public static void ExecuteAtEndOfFrame(this MonoBehaviour monoBehaviour, UnityAction call) => monoBehaviour.StartCoroutine(__ExecAtEndOfFrame(call));

    /**
     * Will find a value inside a IList
    **/
    public static T Find<T>(this IList<T> list, T match) {
        for (int i = 0; i < list.Count; ++i) {
            T item = list[i];
            // Throws if a reference-type item in the list is null; an unmatched search returns the
            // default, null or zero.
            if (item.Equals(match)) return list[i];
        }

        return default;
    }

    /**
     * Will set a text to an UI.Text component
     * 
     * @example
     * <code>
     * text.SetText("Hello world")
     * -> instead of 
     * text.text = "Hello world"
     * </code>
    **/
    public static void SetText(this Text UIText, string text) => UIText.text = text;

    /**
     * Will add key to a animation curve, not returning for chaining methods.
    **/
    public static void AddKeys(this AnimationCurve animationCurve, params Keyframe[] keyframes) {
        for (int i = 0; i < keyframes.Length; ++i) animationCurve.AddKey(keyframes[i]);
    }
    
    /**
     * Will return the minimum of a Vector2 used as a range (its x value)
    **/
    public static float min(this Vector2 vector2) => vector2.x;

    /**
     * Will return the maximum of a Vector2 used as a range (its y value)
    **/
    public static float max(this Vector2 vector2) => vector2.y;

    /**
     * Will get if a GameObject is a prefab or not
     * 
     * @link https://answers.unity.com/questions/247042/getting-isprefab2-million-times-better-structure.html
    **/
    public static bool IsPrefab(this GameObject gameObject) => gameObject.scene.rootCount == 0;

    /**
     * Will clamp a value based on a minimum and maximum value
     * 
     * @see Mathf.Clamp
    **/
    public static float Clamp(this float value, float min, float max) => Mathf.Clamp(value, min, max);
    
    /**
     * Will clamp a value based on a minimum and maximum value
     * 
     * @see Mathf.Clamp
    **/
    public static int Clamp(this int value, int min, int max) => Mathf.Clamp(value, min, max);

    /**
     * Will compute the volume of a Mesh
     * 
     * @link https://forum.unity.com/threads/how-do-i-calculate-the-volume-of-a-mesh.504160/
    **/
    public static float GetVolume(this Mesh mesh) {
        float v321 = 0f;
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;

        // Signed volume of the tetrahedron formed by the origin and the triangle, one sixth of the
        // scalar triple product. Summing these over a closed mesh cancels the parts outside it, so
        // the origin may lie anywhere.
        System.Func<Vector3, Vector3, Vector3, float> SignedVolumeOfTriangle = (p1, p2, p3) => {
            float _v321 = p3.x * p2.y * p1.z;
            float _v231 = p2.x * p3.y * p1.z;
            float _v312 = p3.x * p1.y * p2.z;
            float _v132 = p1.x * p3.y * p2.z;
            float _v213 = p2.x * p1.y * p3.z;
            float _v123 = p1.x * p2.y * p3.z;
            return (1.0f / 6.0f) * (-_v321 + _v231 + _v312 - _v132 - _v213 + _v123);
        };

        // Indices are read in groups of three, one triangle each; the result assumes a closed mesh
        // with consistent winding.
        for (int i = 0; i < mesh.triangles.Length; i += 3) {
            v321 += SignedVolumeOfTriangle(vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]]);
        }
        // The winding order sets the sign of the total, so the absolute value is returned.
        return Mathf.Abs(v321);
    }

    /**
     * Will compute the volume of baked MeshFilter, taking into account the scale
    **/
    public static float GetMeshVolume(this MeshFilter meshFilter, bool applyScale = true) {
        // A null filter or mesh yields a null volume, which the final line turns into zero.
        float? _mesh = meshFilter?.sharedMesh?.GetVolume();
        // Only local scale is applied, so parent scale and rotation are ignored. For example,
        // scale (2, 1, 3) multiplies the volume by 6.
        float scale = applyScale ? meshFilter.transform.localScale.x * meshFilter.transform.localScale.y * meshFilter.transform.localScale.z : 1;
        float? value = _mesh * scale;
        return value ?? 0.0f;
    }

    /** 
     * Will compute the real-time bounds of a MeshFilter
    **/
    public static Bounds GetDynamicBounds(this MeshFilter meshFilter) {
        // Reading mesh creates a per-instance copy of the shared mesh the first time it is used.
        Mesh mesh = meshFilter.mesh;
        if (!mesh) return new Bounds();

        Vector3[] vertices = mesh.vertices;
        if (vertices.Length == 0) return new Bounds();

        // The first vertex starts both corners, so empty meshes have to be rejected before this
        // point.
        Vector3 min = meshFilter.transform.TransformPoint(vertices[0]);
        Vector3 max = min;
        for (int number = 1; number < vertices.Length; number++) {
            Vector3 position = meshFilter.transform.TransformPoint(vertices[number]);
            for (int index = 0; index < 3; index++) {
                // Min and max are tracked per axis, which gives a world-space, axis-aligned box
                // around the transformed vertices.
                max[index] = Mathf.Max(position[index], max[index]);
                min[index] = Mathf.Min(position[index], min[index]);
            }
        }

        var bounds = new Bounds();
        bounds.SetMinMax(min, max);
        return bounds;
    }
    

    /**
     * Helpers for GetOrAdd a Component
     */
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T result = gameObject.GetComponent<T>();
        // Unity overloads equality with null, so a destroyed component also counts as missing
        // here.
        if (result == null)
        {
            result = gameObject.AddComponent<T>();
        }
        return result;
    }
}
