/*
 * Measures wall-clock time since construction or the last reset. It uses UtcNow so local time-zone
 * shifts do not skew the result, and getTimeInSeconds divides the millisecond value, so 1500 ms
 * reads as 1.5.
 */
using System;
using Quarevo.Logger;

namespace Quarevo.Tools
{
	public class MbLifetimeTimer
	{
		protected string mName;
		protected DateTime mStartTime;

		public MbLifetimeTimer()
			: this(string.Empty)
		{
		}

		public MbLifetimeTimer(string pName)
		{
			mName = pName;
			mStartTime = DateTime.UtcNow;
		}

		public void print()
		{
			MbLogger.LogInfo("Timer " + mName + " time is " + getTime() + " ms.");
		}

		public double getTime()
		{
			return (DateTime.UtcNow - mStartTime).TotalMilliseconds;
		}

		public double getTimeInSeconds()
		{
			return getTime() / 1000.0;
		}

		public void reset()
		{
			mStartTime = DateTime.UtcNow;
		}
	}
}
