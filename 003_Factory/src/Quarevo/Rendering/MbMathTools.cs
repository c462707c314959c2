using UnityEngine;

namespace Quarevo.Rendering
{
	/// <summary>
	/// Float comparisons with a tolerance, and the few geometric helpers the trajectories use.
	/// </summary>
	public static class MbMathTools
	{
		/// <summary>
		/// Default tolerance of the comparisons.
		/// </summary>
		public static readonly float C_EPSILON = 0.0001f;

		/// <summary>
		/// True when the two values differ by no more than pEpsilon.
		/// </summary>
		public static bool IsEqual(float pA, float pB, float pEpsilon)
		{
			return Mathf.Abs(pA - pB) <= pEpsilon;
		}

		public static bool IsEqual(float pA, float pB)
		{
			return IsEqual(pA, pB, C_EPSILON);
		}

		/// <summary>
		/// Component by component.
		/// </summary>
		public static bool IsEqual(Vector2 pA, Vector2 pB, float pEpsilon)
		{
			return IsEqual(pA.x, pB.x, pEpsilon) && IsEqual(pA.y, pB.y, pEpsilon);
		}

		public static bool IsEqual(Vector3 pA, Vector3 pB, float pEpsilon)
		{
			return IsEqual(pA.x, pB.x, pEpsilon) && IsEqual(pA.y, pB.y, pEpsilon) && IsEqual(pA.z, pB.z, pEpsilon);
		}

		public static bool IsEqual(Color pA, Color pB, float pEpsilon)
		{
			return IsEqual(pA.r, pB.r, pEpsilon) && IsEqual(pA.g, pB.g, pEpsilon) && IsEqual(pA.b, pB.b, pEpsilon) && IsEqual(pA.a, pB.a, pEpsilon);
		}

		/// <summary>
		/// The remainder of pValue by pModulo in [0, pModulo): -90 mod 360 gives 270.
		/// </summary>
		public static float PositiveMod(float pValue, float pModulo)
		{
			float lResult = pValue % pModulo;
			return lResult < 0 ? lResult + pModulo : lResult;
		}

		/// <summary>
		/// An angle in degrees brought into [0, 360).
		/// </summary>
		public static float Clamp360Degrees(float pAngle)
		{
			return PositiveMod(pAngle, 360.0f);
		}

		/// <summary>
		/// The turn about the X axis in [0, 360), over the whole turn (eulerAngles.x stays within
		/// ±90): the angle from the rotated up back to up, seen along X (the rotate autopilots
		/// turn the log by a positive angle to lower it).
		/// </summary>
		public static float Get360DegreesPitch(Quaternion pRotation)
		{
			Vector3 lUp = pRotation * Vector3.up;
			return Clamp360Degrees(Mathf.Atan2(-lUp.z, lUp.y) * Mathf.Rad2Deg);
		}

		/// <summary>
		/// The point of segment [pA, pB] nearest to pPoint, and where it lies on the segment as a
		/// ratio from pA (0) to pB (1). False when the point projects outside the segment (the
		/// nearest point is then the closer end).
		/// </summary>
		public static bool CalcNearestPointOnSegment(Vector2 pA, Vector2 pB, Vector2 pPoint, out Vector2 pNearest, out float pRatio)
		{
			Vector2 lSegment = pB - pA;
			float lLengthSqr = lSegment.sqrMagnitude;
			float lRatio = lLengthSqr > 0 ? Vector2.Dot(pPoint - pA, lSegment) / lLengthSqr : 0;
			pRatio = Mathf.Clamp01(lRatio);
			pNearest = pA + lSegment * pRatio;
			return lRatio >= 0 && lRatio <= 1;
		}
	}
}
