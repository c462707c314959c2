/*
 * Converts between strings and enum values of any type T and lists an enum's values or names
 * through the System.Enum reflection calls. FromString only parses when Enum.IsDefined finds the
 * exact name, which is case-sensitive, so a differently cased name falls back to the default even
 * though Parse would ignore case.
 */
using System;
using UnityEngine;

public static class MbEnumTools
{
    public static T FromString<T>(string pValue)
    {
        return FromString(pValue, default(T), false);
    }

    public static T FromString<T>(string pValue, T pDefault, bool pSilent = false)
    {
        if (pValue != null && Enum.IsDefined(typeof(T), pValue))
        {
            return (T)Enum.Parse(typeof(T), pValue, true);
        }
        else
        {
            // pSilent only suppresses the log; the default is returned either way, and the
            // parameterless overload passes default(T), usually the first declared value.
            if (!pSilent) Quarevo.Logger.MbLogger.LogError("The given value (" + pValue + ") can't be converted into enum " + typeof(T) + ". Returning " + pDefault + " default enum value.");
            return pDefault;
        }
    }

    public static int GetValuesCount<T>()
    {
        return Enum.GetValues(typeof(T)).Length;
    }

    public static T[] GetValues<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    public static string[] GetNames<T>()
    {
        return Enum.GetNames(typeof(T));
    }
}
