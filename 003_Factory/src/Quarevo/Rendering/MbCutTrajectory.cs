/*
 * Stores a cutting path as an ordered list of position-and-angle samples and finds where a point
 * projects onto it. LoadFromImage builds such a path from an image: in each pixel column it takes
 * the centre of the first run of a given colour, then derives each sample's heading from its
 * neighbours. projectPoint finds the nearest sample, projects onto the adjacent segment or
 * segments with MbMathTools.CalcNearestPointOnSegment, and blends the headings.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Quarevo.Logger;

namespace Quarevo.Rendering
{
	public class MbCutTrajectorySample
	{
		protected Vector2 mPosition;
		protected float   mAngle;

		public MbCutTrajectorySample(Vector2 pPosition, float pAngle)
		{
			mPosition = pPosition;
			mAngle    = pAngle;
		}

		public Vector2 getPosition() { return mPosition; }
		public float   getAngle    () { return mAngle;    }
	}

	public class MbCutTrajectory
	{
		protected List<MbCutTrajectorySample> mSamples;

		public MbCutTrajectory()
		{
			mSamples = new List<MbCutTrajectorySample>();
		}

		/// <summary>
		/// LoadFromImage uses prepending to build a path in reverse column order.
		/// </summary>
		public void addSample(MbCutTrajectorySample pSample, bool pPushAtFront)
		{
			if (pPushAtFront == false)
				mSamples.Add(pSample);
			else
				mSamples.Insert(0, pSample);
		}

		public int getSamplesCount()
		{
			return mSamples.Count;
		}

		/// <summary>
		/// The first, last and indexed lookups return null on an empty list or an out-of-range
		/// index instead of throwing.
		/// </summary>
		public MbCutTrajectorySample getFirstSample()
		{
			return getSamplesCount() != 0 ? mSamples[0] : null;
		}

		public MbCutTrajectorySample getLastSample()
		{
			return getSamplesCount() != 0 ? mSamples[getSamplesCount() - 1] : null;
		}

		public MbCutTrajectorySample getSample(int pSampleId)
		{
			return ((pSampleId >= 0) && (pSampleId < getSamplesCount())) ? mSamples[pSampleId] : null;
		}

		public bool projectPoint(Vector2                     pPosition,
					  out MbCutTrajectorySample pClosestPos)
		{
			// Samples 0 and 1 are read without any check, so the path needs at least two samples.
			var lClosestSegIndex = 0;
			var lClosestDistance = Vector2.Distance(pPosition, mSamples[0].getPosition());
			Vector2 lRes;
			var lDist = 0.0f;
			var lRatio = 0.0f;

			// Finds the nearest sample by straight distance. On equal distances the earlier sample
			// wins, because the comparison is strict.
			for (var lWayPointIndex = 1; lWayPointIndex < mSamples.Count; lWayPointIndex++)
			{
				if ((lDist = Vector2.Distance(pPosition, mSamples[lWayPointIndex].getPosition())) < lClosestDistance)
				{
					lClosestSegIndex = lWayPointIndex;
					lClosestDistance = lDist;
				}
			}

			if (lClosestSegIndex == 0)
			{
				// An end sample has only one segment, so the result and the return value come
				// straight from that projection. Mathf.LerpAngle blends the headings across the
				// 0/360 seam.
				var lStatus = MbMathTools.CalcNearestPointOnSegment(mSamples[0].getPosition(),
																	mSamples[1].getPosition(),
																	pPosition,
																	out lRes,
																	out lRatio);

				pClosestPos = new MbCutTrajectorySample(lRes,
														Mathf.LerpAngle(mSamples[0].getAngle(),
																		mSamples[1].getAngle(),
																		lRatio));

				return lStatus;
			}
			else if (lClosestSegIndex == (mSamples.Count - 1))
			{
				var lStatus = MbMathTools.CalcNearestPointOnSegment(mSamples[mSamples.Count - 2].getPosition(),
																	mSamples[mSamples.Count - 1].getPosition(),
																	pPosition,
																	out lRes,
																	out lRatio);

				pClosestPos = new MbCutTrajectorySample(lRes,
														Mathf.LerpAngle(mSamples[mSamples.Count - 2].getAngle(),
																		mSamples[mSamples.Count - 1].getAngle(),
																		lRatio));

				return lStatus;
			}
			else
			{
				Vector2 lRes1;
				float  lDist1;
				Vector2 lRes2;
				float  lDist2;

				// lDist1 and lDist2 receive the same out value that the end branches call lRatio,
				// and they drive the angle blend below.
				MbMathTools.CalcNearestPointOnSegment(mSamples[lClosestSegIndex - 1].getPosition(), mSamples[lClosestSegIndex].getPosition(), pPosition, out lRes1, out lDist1);
				MbMathTools.CalcNearestPointOnSegment(mSamples[lClosestSegIndex].getPosition(), mSamples[lClosestSegIndex + 1].getPosition(), pPosition, out lRes2, out lDist2);

				// Between two segments the projection closer to pPosition wins, and ties go to the
				// later segment. This branch returns true without reading either projection's
				// status.
				if (Vector2.Distance(pPosition, lRes1) < Vector2.Distance(pPosition, lRes2))
				{
					pClosestPos = new MbCutTrajectorySample(lRes1,
															Mathf.LerpAngle(mSamples[lClosestSegIndex - 1].getAngle(),
																			mSamples[lClosestSegIndex].getAngle(),
																			lDist1));

				}
				else
				{
					pClosestPos = new MbCutTrajectorySample(lRes2,
															Mathf.LerpAngle(mSamples[lClosestSegIndex].getAngle(),
																			mSamples[lClosestSegIndex + 1].getAngle(),
																			lDist2));

				}

				return true;
			}
		}

		public static MbCutTrajectory LoadFromImage(string pFileName,
													float  pPropWidth,
													float  pPropHeight,
													Color32 pTrajectoryColor,
													float  pPropBaseRotation,
													bool   pReverseRightToLeft)
		{
			var lFountainRawWayPoints = new List<Vector2>();
			var lFountainImage = MbUtilities.LoadTextureFromFile(pFileName);
			var lFountainImagePixels = lFountainImage.GetPixels32();

			// Each column is scanned from row 0 upward, summing the row numbers of matching
			// pixels. The scan stops at the first non-matching pixel after a match, so only the
			// first run in a column counts. Columns with no match add no point.
			for (var lW = 0; lW < lFountainImage.width; lW++)
			{
				var lAccY = 0.0f;
				var lPixCount = 0;
				var lEndColumn = false;

				for (var lH = 0; (lH < lFountainImage.height) && (lEndColumn == false); lH++)
				{
					if (MbColorTools.compareColorsFast(lFountainImagePixels[lH * lFountainImage.width + lW],
													   pTrajectoryColor) == true)
					{
						lAccY += lH;
						lPixCount++;
					}
					else if (lPixCount != 0) // On sort de la zone de pixels de couleur
					{
						lEndColumn = true;
					}
				}

				if (lPixCount != 0)
				{
					// Centres the image on the origin before scaling. In a 100x100 image, column
					// 75 with a run on rows 20..29 averages row 24.5, giving (0.25, -0.255), which
					// is then multiplied by pPropWidth and pPropHeight.
					var lWayPointCoordInUVSpace = new Vector2((float) lW / lFountainImage.width - 0.5f,
															  lAccY / lPixCount / lFountainImage.height - 0.5f);

					var lWayPointCoord = new Vector2(lWayPointCoordInUVSpace.x * pPropWidth,
													 lWayPointCoordInUVSpace.y * pPropHeight);

					lFountainRawWayPoints.Add(lWayPointCoord);
				}
			}

			var lTrajectory = new MbCutTrajectory();

			// Two points are the minimum for any direction to exist and for projectPoint to run.
			if (lFountainRawWayPoints.Count < 2)
			{
				MbLogger.LogError("**** Error : Less than two vertices, cannot load trajectory from image " + pFileName + " ****");
				return null;
			}

			for (var lWayPointIndex = 0; lWayPointIndex < lFountainRawWayPoints.Count; lWayPointIndex++)
			{
				// The heading comes from the neighbours on either side, and falls back to the
				// point itself at the two ends.
				var lPrevIndex = Mathf.Max(lWayPointIndex - 1, 0);
				var lNextIndex = Mathf.Min(lWayPointIndex + 1, lFountainRawWayPoints.Count - 1);

				var lDir = (lFountainRawWayPoints[lNextIndex] - lFountainRawWayPoints[lPrevIndex]).normalized;

				// Acos alone covers only 0..180 degrees, so a downward direction is mirrored to
				// 360 minus that angle. For example, (0,-1) gives 90 degrees, then 270.
				var lAngle = Mathf.Acos(lDir.x);

				if (lDir.y < 0.0f)
					lAngle = Mathf.PI + (Mathf.PI - lAngle);

				lAngle *= Mathf.Rad2Deg;

				lAngle += pPropBaseRotation;

				// With pReverseRightToLeft set, every sample is pushed to the front, so the stored
				// order runs from the last column to the first.
				lTrajectory.addSample(new MbCutTrajectorySample(lFountainRawWayPoints[lWayPointIndex],
																MbMathTools.PositiveMod(lAngle, 360.0f)), pReverseRightToLeft);
			}

			return lTrajectory;
		}

	}
}
