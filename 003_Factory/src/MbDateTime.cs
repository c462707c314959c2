using System;

using UnityEngine;

public static class MbDateTime
{
    /// <summary>
    /// Unix epoch in UTC.
    /// </summary>
    public static readonly DateTime  REF_UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Returns date as Coordinated Universal Time (UTC).
    /// </summary>
    /// <remarks>The timestamp is the time in second since 1st january 1970 0h GMT.</remarks>
    /// <param name="pTimeStamp">Timestamp.</param>
    public static DateTime Utc(double pTimeStamp)
    {
        // Fractional seconds are kept, e.g. 1.5 gives 00:00:01.5 on the epoch day.
        return REF_UNIX_EPOCH.AddSeconds(pTimeStamp);
    }

    /// <summary>
    /// Returns date as Coordinated Universal Time (UTC).
    /// </summary>
    /// <remarks>The timestamp is the time in millisecond since 1st january 1970 0h GMT.</remarks>
    /// <param name="pTimeStamp">Timestamp.</param>
    public static DateTime UtcMilliseconds(double pTimeStamp)
    {
        return REF_UNIX_EPOCH.AddMilliseconds(pTimeStamp);
    }

    /// <summary>
    /// Returns date as local time.
    /// </summary>
    /// <remarks>The timestamp is the time in second since 1st january 1970 0h GMT.</remarks>
    /// <param name="pTimeStamp">Unix timestamp</param>
    public static DateTime Local(double pTimeStamp)
    {
        // Converts using the machine's local time zone.
        return Utc(pTimeStamp).ToLocalTime();
    }

    /// <summary>
    /// Returns date as local time.
    /// </summary>
    /// <remarks>The timestamp is the time in ms since 1st january 1970 0h GMT.</remarks>
    /// <param name="pTimeStamp">Unix timestamp</param>
    public static DateTime LocalMilliseconds(double pTimeStamp)
    {
        return UtcMilliseconds(pTimeStamp).ToLocalTime();
    }

    /// <summary>
    /// Gets the unix timestamp from a date.
    /// </summary>
    /// <param name="pDateTime">Date time, the kind must be Coordinated Universal Time ().</param>
    /// <returns>The timestamp in seconds.</returns>
    public static double Timestamp(DateTime pDateTime)
    {
        // The date is subtracted as given without converting its kind, so a local date is offset
        // by the local time zone.
        return (pDateTime.Subtract(REF_UNIX_EPOCH)).TotalSeconds;
    }

    /// <summary>
    /// Gets the unix timestamp from a date.
    /// </summary>
    /// <param name="pDateTime">Date time.</param>
    /// <returns>The timestamp in millisconds.</returns>
    public static long TimestampMilliseconds(DateTime pDateTime)
    {
        // Convert.ToInt64 rounds to the nearest millisecond, with halves going to the even value.
        return Convert.ToInt64((pDateTime.Subtract(REF_UNIX_EPOCH)).TotalMilliseconds);
    }

    public static double TimestampUtcNow()
    {
        return Timestamp(DateTime.UtcNow);
    }

    /// <summary>
    /// Timestamps the in milliseconds utc now.
    /// </summary>
    /// <returns>The timestamp in milliseconds.</returns>
    public static long TimestampMillisecondsUtcNow()
    {
        return TimestampMilliseconds(DateTime.UtcNow);
    }
}
