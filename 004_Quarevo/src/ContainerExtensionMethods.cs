/*
 * Extension methods that compare two lists by counting the first list's elements that the second
 * contains.
 */
using System.Collections.Generic;

public static class ContainerExtensionMethods
{
    public static bool  Match<T>(this List<T> list, List<T> otherList) { return GetMatchCount(list, otherList) > 0; }
    /// <summary>
    /// Duplicates count separately: [a,a] against [a,b] returns true.
    /// </summary>
    public static bool  MatchAll<T>(this List<T> list, List<T> otherList) { return list.Count == otherList.Count && GetMatchCount(list, otherList) == list.Count; }
    public static int   GetMatchCount<T>(this List<T> list, List<T> otherList) { return list.FindAll(p => otherList.Contains(p)).Count; }
}
