/*
 * General Unity helpers for toggling enabled or active state, vector and transform shortcuts,
 * inclusive range checks, bulk adds to lists, dictionaries and curves, and deferring a call. Each
 * deferral method wraps the call in a private iterator and starts it on the given MonoBehaviour's
 * coroutines. Deactivating or destroying that host's GameObject stops the coroutine before the
 * call runs. The other helpers are one-line wrappers that keep no state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class UnityExtensionMethods
{
    #region Objects

    /// <summary>
    /// Flips only the component's enabled flag and leaves the GameObject's active state as it is.
    /// </summary>
    public static void Toggle(this MonoBehaviour monoBehaviour) { monoBehaviour.enabled = !monoBehaviour.enabled; }

    /// <summary>
    /// Reads activeSelf, so the object's own flag is inverted even while a parent keeps it
    /// inactive.
    /// </summary>
    public static void Toggle(this GameObject gameObject) { gameObject.SetActive(!gameObject.activeSelf); }

    #endregion Objects
    #region Vectors

    public static Vector3   Inverse(this Vector3 vector) { return vector * -1f; }
    public static float     Distance(this Transform transform, Transform target) { return Vector3.Distance(transform.position, target.position); }
    /// <summary>
    /// Uses the local rotation, so the result is relative to the parent's axes rather than world
    /// space.
    /// </summary>
    public static Vector3   localRight(this Transform transform) { return transform.localRotation * Vector3.right; }

    #endregion Vectors
    #region Ranges

    /// <summary>
    /// Both bounds are inclusive, so 5 is in range for min 0 and max 5.
    /// </summary>
    public static bool IsInRange(this float  value, float min, float max)   { return value >= min && value <= max; }
    public static bool IsInRange(this int    value, int   min, int   max)   { return value >= min && value <= max; }
    public static bool IsInRange(this double value, double min, double max) { return value >= min && value <= max; }

    #endregion Ranges
    #region Lists

    public static void Add<T>(this IList<T> list, params T[] values) { for(int i = 0; i < values.Length; ++i) list.Add(values[i]); }
    public static void Add<T>(this IList<T> list, List<T> values) { for(int i = 0; i < values.Count; ++i) list.Add(values[i]); }
    /// <summary>
    /// IDictionary.Add throws on a duplicate key, and pairs added before it stay in the dictionary.
    /// </summary>
    public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionnary, params KeyValuePair<TKey, TValue>[] pairs) { for(int i = 0; i < pairs.Length; ++i) dictionnary.Add(pairs[i]); }

    #endregion Lists
    #region Coroutines / yields

    /// <summary>
    /// Every end-of-frame wait reuses this one instance instead of allocating a new one per call.
    /// </summary>
    private static WaitForEndOfFrame    s_WaitForEndOfFrame = new WaitForEndOfFrame();
    private static IEnumerator          __ExecAtEndOfFrame(UnityAction call)
    {
        yield return s_WaitForEndOfFrame;
        // The null-conditional invoke lets a null call simply end the coroutine.
        call?.Invoke();
    }
    public static void                  ExecuteAtEndOfFrame(this MonoBehaviour monoBehaviour, UnityAction call) { monoBehaviour.StartCoroutine(__ExecAtEndOfFrame(call)); }
    private static IEnumerator          __ExecAtNextFrame(UnityAction call)
    {
        yield return null; //this means next frame
        call?.Invoke();
    }
    public static void                  ExecuteAtNextFrame(this MonoBehaviour monoBehaviour, UnityAction call) { monoBehaviour.StartCoroutine(__ExecAtNextFrame(call)); }
    private static IEnumerator          __ExecuteDelayed(UnityAction call, float delay)
    {
        // A zero or negative delay skips the wait, so the call runs inside StartCoroutine, in the
        // caller's frame.
        if(delay > 0f) yield return new WaitForSeconds(delay);
        call?.Invoke();
    }
    /// <summary>
    /// Returning the Coroutine lets a caller cancel it with StopCoroutine on the same behaviour.
    /// </summary>
    public static Coroutine             ExecuteDelayed(this MonoBehaviour monoBehaviour, UnityAction call, float delay) { return monoBehaviour.StartCoroutine(__ExecuteDelayed(call, delay)); }

    #endregion Coroutines / yields
    #region System extensions

    /// <summary>
    /// Returns the first element whose Equals matches, or default(T) when none does.
    /// </summary>
    public static T Find<T>(this IList<T> list, T match) { for(int i = 0; i < list.Count; ++i) { var t = list[i]; if(t.Equals(match)) return list[i]; } return default(T); }

    #endregion System extensions
    #region Unity Text

    public static void SetText(this Text UIText, string text) { UIText.text = text; }

    #endregion Unity Text
    #region AnimationCurves

    public static void AddKeys(this AnimationCurve animationCurve, params Keyframe[] keyframes) { for(int i = 0; i < keyframes.Length; ++i) animationCurve.AddKey(keyframes[i]); }

    #endregion AnimationCurves
    #region Vector2

    /// <summary>
    /// Treats the vector as a range, with x as its minimum and y as its maximum.
    /// </summary>
    public static float min(this Vector2 vector2) { return vector2.x; }
    public static float max(this Vector2 vector2) { return vector2.y; }

    #endregion Vector2
    #region Prefab

    /// <summary>
    /// A prefab asset's scene has no root objects, while a loaded scene holding the object has at
    /// least one.
    /// </summary>
    public static bool  IsPrefab(this GameObject gameObject)    { return gameObject.scene.rootCount == 0; }
    public static float Clamp(this float value, float min, float max) { return Mathf.Clamp(value, min, max); }
    public static int   Clamp(this int value, int min, int max) { return Mathf.Clamp(value, min, max); }

    #endregion Prefab
}
