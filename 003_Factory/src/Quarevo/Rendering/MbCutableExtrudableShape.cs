/*
 * A shape that a moving tool cuts apart over successive update calls. Each call casts a ray down
 * at the tool, records the hit texture coordinate in mCutTrajectory, and paints the segment since
 * the previous point into the colour and shape pixel buffers. When the tool leaves the shape,
 * identifyZones splits the shape pixels: the zone holding a seed pixel stays and is re-extruded,
 * and the other zones become separate blinking shapes under mParentObject. The state moves from
 * NOT_STARTED to STARTED to FINISHED, and only acknowledgeCutFinished resets it.
 */
using System.Collections.Generic;

using UnityEngine;

using Quarevo.Logger;

namespace Quarevo.Rendering
{
	public class MbCutableExtrudableShape<TriangulatorType>
		:
		MbExtrudableShape<TriangulatorType>
		where TriangulatorType : MbITriangulator, new()
	{
		protected List<MbExtrudableShape<TriangulatorType>> mCuttedShape;

		protected ECutState          mCutStatus;
		protected Ray                mRay;
		protected GameObject         mParentObject;
		protected int                mCutCount;
		protected List<Ray2D>        mCutTrajectory;
		protected EShapeToKeepSide   mShapeToKeepSide;
		protected int                mShapeToKeepSeed;

		protected static readonly Color32 C_CUT_COLOR   = Color.black;
		protected static readonly long    C_BLINK_DURATION      = 500;
		protected static readonly Color32 C_SHAPE_BLINK_COLOR   = new Color32(255,
																			  75,
																			  75,
																			  255);

		public MbCutableExtrudableShape(string pName,
										string pColorTexturePath,
										string pShapeTexturePath,
										Vector3 pShapeSize,
										Color32 pMeshBaseColor)
			:
			base(pName,
				 pColorTexturePath,
				 pShapeTexturePath,
				 pShapeSize,
				 pMeshBaseColor,
				 C_SHAPE_BLINK_COLOR)
		{
			// checkForCut moves this ray's origin on every call, so only the downward direction
			// set here lasts.
			mRay            = new Ray(new Vector3(0.0f, 10.0f, 0.0f),
									  new Vector3(0.0f, -1.0f, 0.0f));
			mCutTrajectory  = new List<Ray2D>();
			mCuttedShape    = new List<MbExtrudableShape<TriangulatorType>>();
			mCutStatus      = ECutState.ECT_NOT_STARTED;
			// Parent of the current shape and of every piece cut off later, so the position and
			// rotation setters move them all together.
			mParentObject   = new GameObject("ExtrudableShapeParent");

			mShapeToKeepSide    = EShapeToKeepSide.ESKS_LEFT;
			// -1 means no seed pixel has been chosen yet for the side to keep.
			mShapeToKeepSeed    = -1;

			// Puts the current shape under the parent; update adds the cut pieces under it later.
			getCurrentShapeGameObject().transform.parent = mParentObject.transform;
		}

		public bool update(Vector3 pCutPosition,
						   float   pCutOrientation,
						   float   pCutWidth)
		{
			Vector2 lCutCoord;

			if (mCutStatus == ECutState.ECT_NOT_STARTED)
			{
				if (checkForCut(out lCutCoord,
								pCutPosition))
				{
					manageCutTrajectory(lCutCoord,
										pCutOrientation,
										pCutWidth,
										false);

					// The first hit adds a segment from the edge point held in slot 0, which
					// brings the trajectory to two entries and starts the cut.
					if (mCutTrajectory.Count >= 2)
					{
						mCutStatus = ECutState.ECT_STARTED;

						onCutStarted(lCutCoord,
									 pCutPosition,
									 pCutOrientation,
									 pCutWidth);
					}
				}
				else
				{
					// While the tool misses the mesh, slot 0 tracks the nearest point on the
					// renderer bounds, in the same 0..1 layout as a hit.
					var lRenderer     = getGameObject().GetComponentInChildren<Renderer>();
					var lClosestPoint = lRenderer.bounds.ClosestPoint(pCutPosition);
					var lLocalPoint   = getCurrentShapeGameObject().transform.worldToLocalMatrix.MultiplyPoint3x4(lClosestPoint);
					// Local x and z divided by the shape size, plus 0.5, match the UV layout:
					// local x = 0 becomes 0.5.
					lCutCoord         = new Vector2(lLocalPoint.x / mShapeSize.x + 0.5f,
													lLocalPoint.z / mShapeSize.z + 0.5f);

					manageCutTrajectory(lCutCoord,
										pCutOrientation,
										pCutWidth,
										true);
				}
			}
			else if (mCutStatus == ECutState.ECT_STARTED)
			{
				if (checkForCut(out lCutCoord,
								pCutPosition))
				{
					manageCutTrajectory(lCutCoord,
										pCutOrientation,
										pCutWidth,
										false);

					// A new seed is sought when none exists or when the marker at the seed is no
					// longer white, as happens when a later segment paints over it.
					if ((mShapeToKeepSeed == -1) ||
						((Color) (mColorPixels[mShapeToKeepSeed]) != Color.white))
					{
						float lAngle;

						// The search direction is the cut direction turned 90 degrees about Y
						// toward the side to keep, expressed in the current shape's local space.
						if (mShapeToKeepSide == EShapeToKeepSide.ESKS_RIGHT)
							lAngle = -90.0f;
						else
							lAngle = 90.0f;

						var lDir = new Vector3(Mathf.Cos(pCutOrientation),
											   0.0f,
											   Mathf.Sin(pCutOrientation));

						var lCutDir2D = getCurrentShapeGameObject().transform.InverseTransformDirection(Quaternion.Euler(0.0f, lAngle, 0.0f) * lDir);
						var lLocalDir = new Vector2(lCutDir2D.x,
													lCutDir2D.z).normalized;

						// Each step moves one pixel along the dominant axis and proportionally
						// along the other: a direction of (0.8, 0.6) gives (1, 0.75).
						var lMovStep = new Vector2(Mathf.Sign(lLocalDir.x), Mathf.Sign(lLocalDir.y));

						if (Mathf.Abs(lLocalDir.x) > Mathf.Abs(lLocalDir.y))
							lMovStep.y *= Mathf.Abs(lLocalDir.y / lLocalDir.x);
						else if (Mathf.Abs(lLocalDir.x) < Mathf.Abs(lLocalDir.y))
							lMovStep.x *= Mathf.Abs(lLocalDir.x / lLocalDir.y);

						// The +0.5 makes the int casts below round to the nearest pixel.
						var lCheckPoint = new Vector2(lCutCoord.x * mTextureWidth + 0.5f,
													  lCutCoord.y * mTextureHeight + 0.5f);

						while ((lCheckPoint.x >= 0) && (lCheckPoint.x < mTextureWidth) &&
							   (lCheckPoint.y >= 0) && (lCheckPoint.y < mTextureHeight))
						{
							var lPixelOffset = ((int) lCheckPoint.y * mTextureWidth) + (int) lCheckPoint.x;

							// The first pixel on the walk whose shape value differs from
							// C_CUT_COLOR becomes the seed, and its colour pixel is painted white
							// as the marker checked above. If the walk leaves the texture first,
							// no seed is set.
							if (MbColorTools.compareColorsFast(mShapePixels[lPixelOffset],
															   C_CUT_COLOR) == false)
							{
								mShapeToKeepSeed                = lPixelOffset;
								mColorPixels[mShapeToKeepSeed]  = Color.white;

								break;
							}

							lCheckPoint += (lMovStep * 1.0f);
						}
					}
				}
				else
				{
					// The tool has left the shape: the exit point on the bounds closes the last
					// segment, then the pixels are split.
					var lRenderer     = getGameObject().GetComponentInChildren<Renderer>();
					var lClosestPoint = lRenderer.bounds.ClosestPoint(pCutPosition);
					var lLocalPoint   = getCurrentShapeGameObject().transform.worldToLocalMatrix.MultiplyPoint3x4(lClosestPoint);
					var lEdgeCoord    = new Vector2(lLocalPoint.x / mShapeSize.x + 0.5f,
													lLocalPoint.z / mShapeSize.z + 0.5f);

					manageCutTrajectory(lEdgeCoord,
										pCutOrientation,
										pCutWidth,
										false);

					// Cleared so the next cut starts empty; from here on getLastCutShapePixel
					// returns the background colour.
					mCutTrajectory.Clear();

					var lZones      = identifyZones(mShapePixels);
					// Zone 0 is kept when there is no seed or when no zone contains it.
					var lZoneToKeep = 0;

					if (mShapeToKeepSeed != -1)
					{
						for (var lZoneIndex = 0; lZoneIndex < lZones.Count; lZoneIndex++)
						{
							// The kept zone is the one whose own mask has C_SHAPE_COLOR at the
							// seed index. The seed goes back to -1 in every case, so the next cut
							// searches for a new one.
							if (MbColorTools.cmpColorsExFast(lZones[lZoneIndex][mShapeToKeepSeed],
															 MbExtrusionConstants.C_SHAPE_COLOR) == true)
							{
								lZoneToKeep = lZoneIndex;

								mShapeToKeepSeed = -1;

								break;
							}
						}

						if (mShapeToKeepSeed != -1)
						{
							var lSeedPointX = mShapeToKeepSeed % mTextureWidth;
							var lSeedPointY = mShapeToKeepSeed / mTextureWidth;

							MbLogger.LogError("Seed not found on prop (" +
											  mShapeToKeepSeed +
											  ", X:" + lSeedPointX +
											  ", Y:" + lSeedPointY +
											  ")");

							mShapeToKeepSeed = -1;
						}
					}
					else
						MbLogger.LogError("No seed found on prop. That's not normal...");

					// If no zone survives, this loop does nothing: nothing is extruded and no
					// piece is created.
					for (var lZoneIndex = 0; lZoneIndex < lZones.Count; lZoneIndex++)
					{
						if (lZoneIndex == lZoneToKeep)
						{
							// The kept zone's mask replaces mShapePixels before extrude runs.
							mShapePixels = lZones[lZoneIndex];

							extrude();
						}
						else
						{
							// Every other zone becomes its own shape, named like Name_Cut_0_Z2. It
							// goes under the same parent with the current shape's local pose, so
							// it appears where it was cut.
							var lShape = new MbExtrudableShape<TriangulatorType>(getName() +
																				 "_Cut_" + mCutCount +
																				 "_Z" + lZoneIndex,
																				 this,
																				 lZones[lZoneIndex]);

							lShape.getGameObject().transform.parent          = mParentObject.transform;
							lShape.getGameObject().transform.localPosition   = getCurrentShapeGameObject().transform.localPosition;
							lShape.getGameObject().transform.localRotation   = getCurrentShapeGameObject().transform.localRotation;
							lShape.blink(C_BLINK_DURATION);

							mCuttedShape.Add(lShape);
						}
					}

					mCutCount++;
					mCutStatus = ECutState.ECT_FINISHED;

					// lCutCoord is Vector2.zero here, because checkForCut sets it so on the miss
					// that led into this branch.
					onCutEnded(lCutCoord,
							   pCutPosition,
							   pCutOrientation,
							   pCutWidth);

					// Only the call that finishes a cut returns true. In FINISHED, update returns
					// false until acknowledgeCutFinished is called.
					return true;
				}
			}

			return false;
		}

		protected void manageCutTrajectory(Vector2 pCutCoord,
										   float   pCutOrientation,
										   float   pCutWidth,
										   bool    pFirst)
		{
			// pCutOrientation is read as radians in the XZ plane. Multiplying by
			// worldToLocalMatrix promotes the vector to w = 0, so rotation and scale apply but
			// translation does not.
			var lDir = new Vector3(Mathf.Cos(pCutOrientation),
								   0.0f,
								   Mathf.Sin(pCutOrientation));

			var lLocalDir = getGameObject().transform.worldToLocalMatrix * lDir;

			var lR = new Ray2D(pCutCoord,
							   new Vector2(lLocalDir.x,
										   lLocalDir.z));

			// With pFirst set or an empty trajectory, the point only creates or replaces slot 0,
			// and nothing is drawn.
			if ((pFirst == false) &&
				(mCutTrajectory.Count > 0))
			{
				// Points closer than 0.0001 in texture space are dropped, so a tool that stays
				// still adds no zero-length segments.
				if (Vector2.Distance(lR.origin,
									 mCutTrajectory[mCutTrajectory.Count - 1].origin) > 0.0001f)
				{
					mCutTrajectory.Add(lR);

					// Trajectory points are 0..1 texture coordinates. Multiplied by the texture
					// size and truncated, they become pixels: 0.5 on a 256-wide texture is pixel
					// 128.
					var lCoord1X = (int) (mCutTrajectory[mCutTrajectory.Count - 2].origin.x * mTextureWidth);
					var lCoord1Y = (int) (mCutTrajectory[mCutTrajectory.Count - 2].origin.y * mTextureHeight);
					var lCoord2X = (int) (mCutTrajectory[mCutTrajectory.Count - 1].origin.x * mTextureWidth);
					var lCoord2Y = (int) (mCutTrajectory[mCutTrajectory.Count - 1].origin.y * mTextureHeight);

					// Half the cut width divided by mPixelSize.x gives the line width handed to
					// drawSegment.
					var lLineWidth = pCutWidth / 2.0f / mPixelSize.x;

					MbImageAnalysis.drawSegment(mColorPixels,
												mTextureWidth,
												mTextureHeight,
												lCoord1X,
												lCoord1Y,
												lCoord2X,
												lCoord2Y,
												C_CUT_COLOR,
												lLineWidth);

					// Painting background colour into the shape pixels is what separates the
					// pieces for identifyZones.
					MbImageAnalysis.drawSegment(mShapePixels,
												mTextureWidth,
												mTextureHeight,
												lCoord1X,
												lCoord1Y,
												lCoord2X,
												lCoord2Y,
												MbExtrusionConstants.C_BACKGROUND_COLOR,
												lLineWidth);

					// Only the colour texture is uploaded to the GPU; the shape pixels change in
					// memory only.
					mColorTexture.SetPixels32(mColorPixels);
					mColorTexture.Apply();
				}
			}
			else
			{
				if (mCutTrajectory.Count == 0)
					mCutTrajectory.Add(lR);
				else
					mCutTrajectory[0] = lR;
			}
		}

		public virtual void onCutStarted(Vector2 pCutCoord,
										 Vector3 pCutPosition,
										 float   pCutOrientation,
										 float   pCutWidth)
		{
		}

		public virtual void onCutEnded(Vector2 pCutCoord,
									   Vector3 pCutPosition,
									   float   pCutOrientation,
									   float   pCutWidth)
		{
		}

		public bool isBeingCutted()
		{
			return mCutStatus == ECutState.ECT_STARTED;
		}

		public void setPositionAndOrientation(Vector3    pPosition,
											  Quaternion pRotation)
		{
			// Both setters act on the parent, so every cut piece follows.
			if (mParentObject != null)
			{
				mParentObject.transform.position = pPosition;
				mParentObject.transform.rotation = pRotation;
			}
		}

		public void addPositionAndOrientation(Vector3    pPosition,
											  Quaternion pRotation)
		{
			if (mParentObject != null)
			{
				mParentObject.transform.position += pPosition;
				// Post-multiplying applies pRotation in the parent's own frame.
				mParentObject.transform.rotation *= pRotation;
			}
		}

		public void destroyAllShapes()
		{
			// Destroys only the pieces that were cut off; the current shape stays.
			foreach (var lShape in mCuttedShape)
				lShape.destroy();

			mCuttedShape.Clear();
		}

		public override void destroy()
		{
			base.destroy();

			// The parent object is destroyed after base.destroy has run.
			MbGameObjectTools.DestroyImmediate(ref mParentObject);
		}

		public void acknowledgeCutFinished()
		{
			mCutStatus = ECutState.ECT_NOT_STARTED;
		}

		public bool cutFinished()
		{
			return mCutStatus == ECutState.ECT_FINISHED;
		}

		public Bounds getMainShapeBounds()
		{
			// World-space bounds of the current shape's renderer only, without the cut pieces.
			return getCurrentShapeGameObject().GetComponent<Renderer>().bounds;
		}

		public void setShapeToKeepSide(EShapeToKeepSide pShapeToKeepSide)
		{
			mShapeToKeepSide = pShapeToKeepSide;
		}

		public Color32 getLastCutShapePixel()
		{
			if (mCutTrajectory.Count > 0)
			{
				// Reads the shape texture at the last trajectory point. GetPixels32 copies the
				// whole texture on every call.
				var lCoordX = (int) (mCutTrajectory[mCutTrajectory.Count - 1].origin.x * mTextureWidth);
				var lCoordY = (int) (mCutTrajectory[mCutTrajectory.Count - 1].origin.y * mTextureHeight);

				return MbImageTools.GetPixel(mShapeTexture.GetPixels32(),
											 mTextureWidth,
											 lCoordX,
											 lCoordY);
			}

			return MbExtrusionConstants.C_BACKGROUND_COLOR;
		}

		public override GameObject getGameObject()
		{
			// Returns the parent rather than the shape's own object; code that needs the mesh or
			// collider goes through getCurrentShapeGameObject.
			return mParentObject;
		}

		public GameObject getCurrentShapeGameObject()
		{
			return base.getGameObject();
		}

		public List<Color32[]> identifyZones(Color32[] pPixels)
		{
			// Flood-fills each unvisited non-background pixel into a 4-connected zone of pixels
			// matching its colour, using an explicit stack instead of recursion. Each zone is a
			// full-size array with C_SHAPE_COLOR on its pixels and default Color32 elsewhere.
			// Pixels are marked done when pushed, so each enters the stack at most once.
			var lNbCells = pPixels.Length;

			var lZonesList = new List<Color32[]>();

			var lZoneDone = new bool[lNbCells];

			for (var lPixelIndex = 0; lPixelIndex < lNbCells; lPixelIndex++)
			{
				if (lZoneDone[lPixelIndex] == false)
				{
					if (MbColorTools.compareColorsFast(pPixels[lPixelIndex], MbExtrusionConstants.C_BACKGROUND_COLOR) == false)
					{
						var lZone = new Color32[lNbCells];

						var lCheckedColor = pPixels[lPixelIndex];

						var lPending = new Stack<int>();

						var lTextureMaxX = mTextureWidth - 1;
						var lTextureMaxY = mTextureHeight - 1;
						var lCurPixel = 0;
						var lCurX = 0;
						var lCurY = 0;
						var lNextX = 0;
						var lPrevX = 0;
						var lNextY = 0;
						var lPrevY = 0;

						var lZoneCount = 0;

						lPending.Push(lPixelIndex);
						lZoneDone[lPixelIndex] = true;

						while (lPending.Count > 0)
						{
							lCurPixel = lPending.Pop();
							// Converts an index to coordinates: on a 4-wide texture, index 9 is x
							// = 1, y = 2.
							lCurX = lCurPixel % mTextureWidth;
							lCurY = lCurPixel / mTextureWidth;
							lNextX = lCurX + 1;
							lPrevX = lCurX - 1;
							lNextY = lCurY + 1;
							lPrevY = lCurY - 1;

							lZoneCount++;

							lZone[lCurPixel] = MbExtrusionConstants.C_SHAPE_COLOR;

							// The bounds checks stop neighbours from wrapping across row ends or
							// leaving the buffer.
							if ((lCurX > 0) &&
								(lZoneDone[lCurY * mTextureWidth + lPrevX] == false) &&
								(MbColorTools.cmpColorsExFast(pPixels[lCurY * mTextureWidth + lPrevX], lCheckedColor)))
							{
								lPending.Push(lCurY * mTextureWidth + lPrevX);
								lZoneDone[lCurY * mTextureWidth + lPrevX] = true;
							}

							if ((lCurY > 0) &&
								(lZoneDone[lPrevY * mTextureWidth + lCurX] == false) &&
								(MbColorTools.cmpColorsExFast(pPixels[lPrevY * mTextureWidth + lCurX], lCheckedColor)))
							{
								lPending.Push(lPrevY * mTextureWidth + lCurX);
								lZoneDone[lPrevY * mTextureWidth + lCurX] = true;
							}

							if ((lCurX < lTextureMaxX) &&
								(lZoneDone[lCurY * mTextureWidth + lNextX] == false) &&
								(MbColorTools.cmpColorsExFast(pPixels[lCurY * mTextureWidth + lNextX], lCheckedColor)))
							{
								lPending.Push(lCurY * mTextureWidth + lNextX);
								lZoneDone[lCurY * mTextureWidth + lNextX] = true;
							}

							if ((lCurY < lTextureMaxY) &&
								(lZoneDone[lNextY * mTextureWidth + lCurX] == false) &&
								(MbColorTools.cmpColorsExFast(pPixels[lNextY * mTextureWidth + lCurX], lCheckedColor)))
							{
								lPending.Push(lNextY * mTextureWidth + lCurX);
								lZoneDone[lNextY * mTextureWidth + lCurX] = true;
							}
						}

						// Zones of C_MIN_PIXELS_ZONE pixels or fewer are dropped. Their pixels
						// stay marked done and belong to no zone.
						if (lZoneCount > MbExtrusionConstants.C_MIN_PIXELS_ZONE)
							lZonesList.Add(lZone);
						else
							MbLogger.LogError("A zone with less than " + MbExtrusionConstants.C_MIN_PIXELS_ZONE + " pixels has been detected (" + lZoneCount + "). Ignoring it");
					}
					else
						lZoneDone[lPixelIndex] = true;
				}
			}

			return lZonesList;
		}

		protected bool checkForCut(out Vector2 lHitPoint,
								   Vector3     lCutPosition)
		{
			// The ray starts 10 units above the tool and reaches 10 units, so it hits the mesh
			// only between that point and the tool's height. MeshCollider.Raycast is used because
			// RaycastHit.textureCoord is filled only for mesh colliders.
			mRay.origin = lCutPosition + new Vector3(0, 10.0f, 0.0f);

			if (getCurrentShapeGameObject().GetComponent<MeshCollider>().Raycast(mRay,
																				 out var lHitInfo,
																				 10.0f))
			{
				lHitPoint = lHitInfo.textureCoord;

				return true;
			}
			else
			{
				lHitPoint = Vector2.zero;

				return false;
			}
		}

		public void setVisible(bool pStatus)
		{
			MbGameObjectTools.SetRendererEnabled(mParentObject, pStatus);
		}

	}
}
