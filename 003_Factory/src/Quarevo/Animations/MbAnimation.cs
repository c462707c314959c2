using UnityEngine;

using Quarevo.Rendering;
using Quarevo.Logger;

namespace Quarevo.Animations {
/// <summary>
/// Wraps one AnimationState and drives it by normalized time in [0,1], with optional bounds kept
/// each FixedUpdate.
/// </summary>
public class MbAnimation {
	public enum MbDirection {NONE, FORWARD, BACKWARD}
	public enum MbPlayMode {PM_NONE, PM_BLEND, PM_CROSSFADE, PM_CROSSFADEQUEUE}
	public enum MbPosBoundsMode {FORCE_NEAREST, MOVE_NEAREST}
	protected enum MbPosBoundsMoveContext {MOVING_NONE, MOVING_TO_START, MOVING_TO_END}

	public static readonly float C_POS_START = 0.0f;
	public static readonly float C_POS_END   = 1.0f;

	protected string                  mAnimationName;        // Animation name (in MbAnimations dictionary)
	protected Animation               mObject;               // Animation component
	protected AnimationState          mState;                // Animation state

	protected MbDirection               mDirection;            // Current playing direction
	protected bool                    mIsActive;             // Currently playing?
	// ** POS BOUNDS MECANISMS **
	protected bool                    mIsPosBoundsEnabled;   // Is position bounds mecanism enabled?
	protected float                   mPosBoundsStart;       // Starting position (float[0,1])
	protected float                   mPosBoundsEnd;         // Ending position (float[0,1])
	protected MbPosBoundsMode           mPosBoundsMode;        // FORCE_NEAREST or MOVE_NEAREST?
	protected float                   mPosBoundsMoveSpeed;   // Move speed factor (reference: 1f)
	protected MbPosBoundsMoveContext    mPosBoundsMoveContext; // Current move context (rely on mPosBoundsMode)

	protected float                   mEpsilon;              // Float error value
	protected MbPlayMode                mPlayMode;             // PlayMode

	public MbAnimation (string pAnimationName, Animation pObject) {
		mAnimationName = pAnimationName;
		mObject        = pObject;
		// The state is looked up once here; later clip changes on the component are not reflected
		// in mState.
		mState         = pObject[pAnimationName];
		mDirection     = MbDirection.NONE;      // NONE means no play since available
		mIsActive      = false;                 // Not active since available
		mEpsilon       = 0.0f;                  // No values error at first
		mPlayMode      = MbPlayMode.PM_BLEND;     // Push to blending mode

		resetPosBoundsFields();
		// Samples once so the object shows the clip's start pose right away, since activate() sets
		// time 0.
		sample();
	}

	// PlayMode

	public void setPlayMode (MbPlayMode pPlayMode) {
		mPlayMode = pPlayMode;
	}

	public MbPlayMode getPlayMode () {return mPlayMode;}

	// Epsilon

	/**
	 * Set epsilon value (float[0,inf]) (negative value are transform into zero).
	 * It's suggest that you take a value around 0.01. Epsilon value represents a
	 * weight value for float equality test (see MbMathTools.IsEqual)
	 */
	public void setEpsilon (float pEpsilon) {
		mEpsilon = Mathf.Abs(pEpsilon);
	}

	public float getEpsilon () {return mEpsilon;}

	// Working with weight

	/**
	 * Avoid blending.
	 */
	public void fixWeight () {
		mState.weight = 1.0f;
	}

	// POSITION BOUNDS

	/**
	 * Limit playing length
	 * FORCE_NEAREST
	 * @param pStart float[0;1]
	 * @param pEnd float[0;1]
	 * MOVE_NEAREST
	 * @param pStopSpeed Move speed factor until reaching pEnd (see: animation.play(float) - default play)
	 */
	public void setPosBounds (float pStart, float pEnd, MbPosBoundsMode pMode=MbPosBoundsMode.FORCE_NEAREST, float pMoveSpeed=1.0f) {
		mPosBoundsStart        = pStart;
		mPosBoundsEnd          = pEnd;
		mPosBoundsMode         = pMode;
		mPosBoundsMoveSpeed    = pMoveSpeed;
		mPosBoundsMoveContext  = MbPosBoundsMoveContext.MOVING_NONE;
		mIsPosBoundsEnabled    = true;

		// Reversed bounds are swapped, e.g. (0.8, 0.2) becomes [0.2, 0.8], and the swap is logged.
		if (pStart > pEnd) {
			mPosBoundsStart = pEnd;
			mPosBoundsEnd   = pStart;
			MbLogger.LogError("Animation[" + mAnimationName + "].setPosBounds: Inconsistent bounds - switching values [" + pEnd + "; " + pStart + "]");
		}
		if (pMoveSpeed <= 0.0f) {
			mPosBoundsMoveSpeed = 1.0f;
			MbLogger.LogError("Animation[" + mAnimationName + "].setPosBounds: Inconsistent MOVE_NEAREST speed " + pMoveSpeed + " - using default value " + mPosBoundsMoveSpeed);
		}
		// Clamping happens after the swap, so (1.5, -1) ends up as [0, 1].
		mPosBoundsStart       = Mathf.Clamp(mPosBoundsStart, C_POS_START, C_POS_END);
		mPosBoundsEnd         = Mathf.Clamp(mPosBoundsEnd, C_POS_START, C_POS_END);
		// One delegate component per clip, keyed by the clip name, so bounds on different clips do
		// not overwrite each other.
		MbDelegateComponent lDelegate = MbDelegateComponent.Set(mObject.gameObject, getPosBoundsComponentName());
		lDelegate.setFixedUpdateDelegate(fixedUpdatePosBounds); // For MbDelegateComponent
		// Applies the bounds at once rather than waiting for the next FixedUpdate.
		fixedUpdatePosBounds(lDelegate); // For 1st update
	}

	public float getStartPosBounds () {return mPosBoundsStart;}

	public float getEndPosBounds () {return mPosBoundsEnd;}

	public bool isPosBoundsEnabled () {return mIsPosBoundsEnabled;}

	public bool isPosBoundsBusyMoving () {return (mPosBoundsMoveContext != MbPosBoundsMoveContext.MOVING_NONE);}

	public void unsetPosBounds () {
		resetPosBoundsFields();
		MbDelegateComponent lDelegate = MbDelegateComponent.Get(mObject.gameObject, getPosBoundsComponentName());
		// Removes the per-clip component so fixedUpdatePosBounds stops being called.
		MbGameObjectTools.DestroyImmediate(ref lDelegate);
	}

	/**
	 * pre:  mIsPosBoundsEnabled == true
	 * post: isPlayingForward() || isPlayingBackward() || pos within the [mPosBoundsStart,mPosBoundsEnd]
	 */
	protected void fixedUpdatePosBounds (MbDelegateComponent pThis) {
		if (!mIsPosBoundsEnabled) {return;}
		float lPos = getPosition();
		// FORCE_NEAREST snaps a position outside the bounds to the nearest bound and pauses.
		// Inside the bounds it does nothing, so playback runs freely.
		if (mPosBoundsMode == MbPosBoundsMode.FORCE_NEAREST) {
			if (lPos < mPosBoundsStart) {
				setPositionImmediately(mPosBoundsStart);
				pause();
				return;
			}
			if (lPos > mPosBoundsEnd) {
				setPositionImmediately(mPosBoundsEnd);
				pause();
				return;
			}
			return;
		}
		if (mPosBoundsMode == MbPosBoundsMode.MOVE_NEAREST) {
			// A move is in progress. It ends when the target bound is reached, or crossed, in the
			// direction of travel.
			if (mPosBoundsMoveContext != MbPosBoundsMoveContext.MOVING_NONE) {
				if (mPosBoundsMoveContext == MbPosBoundsMoveContext.MOVING_TO_START) {
					// Moving up towards start, so reaching or passing start counts as arrival.
					// Being past it is not treated as overshoot.
					if (MbMathTools.IsEqual(lPos, mPosBoundsStart, mEpsilon) || lPos >= mPosBoundsStart) {
						setPositionImmediately(mPosBoundsStart);
						pause();
						mPosBoundsMoveContext = MbPosBoundsMoveContext.MOVING_NONE;
						return;
					}
				}
				else if (mPosBoundsMoveContext == MbPosBoundsMoveContext.MOVING_TO_END) {
					// Moving down towards end, so reaching or passing end counts as arrival.
					if (MbMathTools.IsEqual(lPos, mPosBoundsEnd, mEpsilon) || lPos <= mPosBoundsEnd) {
						setPositionImmediately(mPosBoundsEnd);
						pause();
						mPosBoundsMoveContext = MbPosBoundsMoveContext.MOVING_NONE;
						return;
					}
				}
			} else {
				// Epsilon widens the bound, so with epsilon 0.01 and start 0.2, a position of
				// 0.195 is snapped rather than moved to.
				if (lPos < mPosBoundsStart - mEpsilon) {
					// Only restarts playback when not already heading forward, so an ongoing speed
					// is not reset each tick.
					if (!isPlayingForward()) {play(mPosBoundsMoveSpeed);}
					mPosBoundsMoveContext = MbPosBoundsMoveContext.MOVING_TO_START;
					return;
				}
				if (MbMathTools.IsEqual(lPos, mPosBoundsStart, mEpsilon)) {
					setPositionImmediately(mPosBoundsStart);
					pause();
					mPosBoundsMoveContext = MbPosBoundsMoveContext.MOVING_NONE;
					return;
				}
				// Above the end bound the clip plays backward down to the end bound.
				if (lPos > mPosBoundsEnd + mEpsilon) {
					if (!isPlayingBackward()) {playReverse(mPosBoundsMoveSpeed);}
					mPosBoundsMoveContext = MbPosBoundsMoveContext.MOVING_TO_END;
					return;
				}
				if (MbMathTools.IsEqual(lPos, mPosBoundsEnd, mEpsilon)) {
					setPositionImmediately(mPosBoundsEnd);
					pause();
					mPosBoundsMoveContext = MbPosBoundsMoveContext.MOVING_NONE;
					return;
				}
			}
			return;
		}
	}

	/// <summary>
	/// Must stay identical between Set, Get and unsetPosBounds to find the same component.
	/// </summary>
	protected string getPosBoundsComponentName () {return mAnimationName + ":C_POSBOUNDS";}

	protected void resetPosBoundsFields () {
		mIsPosBoundsEnabled   = false;
		mPosBoundsStart       = C_POS_START;
		mPosBoundsEnd         = C_POS_END;
		mPosBoundsMode        = MbPosBoundsMode.FORCE_NEAREST;
		mPosBoundsMoveSpeed   = 1.0f;
		mPosBoundsMoveContext = MbPosBoundsMoveContext.MOVING_NONE;
	}

	// Getters

	public MbDirection getLastDirection () {
		return mDirection;
	}

	public bool isPlayingForward () {return (isPlaying() && (getLastDirection() == MbDirection.FORWARD));}

	public bool isPlayingBackward () {return (isPlaying() && (getLastDirection() == MbDirection.BACKWARD));}

	// Modificators

	/**
	 * Play forward and backward.
	 * Bind activate() so no use it again. Also default mode is blend, the PlayMode option
	 * is useful for legacy purpose.
	 * @param pSpeed float Set it to 1 for forward, -1 for backward.
	 */
	public void play (float pSpeed=1.0f) {
		activate();
		// Zero speed leaves mDirection unchanged, so resume() and invertPlay() still know the last
		// direction.
		if (pSpeed < 0.0f) {
			mDirection = MbDirection.BACKWARD;
		} else if (pSpeed > 0.0f) {
			mDirection = MbDirection.FORWARD;
		}
		if (mIsPosBoundsEnabled && (pSpeed != 0.0f)) {
			float lCurrentPosition = mObject[mAnimationName].normalizedTime;
			// With bounds on, a start that would immediately leave the bounds is ignored.
			// Direction has already been updated, though speed has not.
			if ((pSpeed > 0.0f && lCurrentPosition >= mPosBoundsEnd) || (pSpeed < 0.0f && lCurrentPosition <= mPosBoundsStart)) {
				return;
			}
		}
		setInternalSpeed(pSpeed);
		switch (mPlayMode) {
			case MbPlayMode.PM_NONE: playWithoutBlending(); break;
			case MbPlayMode.PM_BLEND: blend(); break;
			case MbPlayMode.PM_CROSSFADE: crossfade(); break;
			case MbPlayMode.PM_CROSSFADEQUEUE: crossFadeQueue(); break;
			default: break;
		}
	}

	/**
	 * Stop every properties of the animation and play it.
	 * Bind play(speed=1) and stop()
	 * @param pSpeed float See play()
	 */
	public void playOrReplay (float pSpeed=1.0f) {
		// stop() deactivates and resets the time to 0, so playback restarts from the clip start.
		stop();
		play(pSpeed);
	}
	
	public void playReverse (float pSpeed) {
		play(-pSpeed);
	}

	public void playReverse () {
		play(-1.0f);
	}

	/// <summary>
	/// NONE and BACKWARD both lead to forward play.
	/// </summary>
	public void invertPlay (float pSpeed) {
		if (getLastDirection() == MbDirection.FORWARD) {
			playReverse(pSpeed);
		} else {
			play(pSpeed);
		}
	}

	public void invertPlay () {
		invertPlay(1.0f);
	}

	public void setPosition (float pTime) {
		// Out-of-range input is clamped to [0,1] and never rejected.
		if (pTime <  0.0f) {pTime = 0.0f;}
		if (pTime > 1.0f) {pTime = 1.0f;}
		activate();
		setInternalTime(pTime);
	}

	/// <summary>
	/// setPosition alone changes the state time; sample() makes the object pose follow in the same
	/// frame.
	/// </summary>
	public void setPositionImmediately (float pTime) {
		setPosition(pTime);
		sample();
	}

	public void sample () {
		activate();
		mObject.Sample();
	}

	public void pause () {
		activate();
		setInternalSpeed(0.0f);
	}

	public void resume (float pSpeed=1.0f) {
		if (getLastDirection() == MbDirection.BACKWARD) {
			playReverse(pSpeed);
		} else {
			play(pSpeed);
		}
	}

	public void stop () {
		deactivate();
		mDirection = MbDirection.NONE;
	}

	/**
	 * Get current position (0.0f;1.0f)
	 * @return float Position normalized time
	 */
	public float getPosition () {
		// activate() can clamp the time, so reading the position has side effects.
		activate();
		return mObject[mAnimationName].normalizedTime;
	}

	public bool isAtPosition (float pPosition) {
		return MbMathTools.IsEqual(getPosition(), pPosition, mEpsilon);
	}

	/**
	 * Get the playing speed
	 * @return float Speed normalized speed
	 */
	public float getSpeed () {
		activate();
		return mObject[mAnimationName].normalizedSpeed;
	}

	/**
	 * Determine if it's playing (still play forth or backwards)
	 * @return bool
	 */
	public bool isPlaying () {return (getSpeed() != 0.0f);}

	public bool isAtStart () {
		return MbMathTools.IsEqual(getPosition(), C_POS_START, mEpsilon);
	}

	public bool isAtEnd () {
		return MbMathTools.IsEqual(getPosition(), C_POS_END, mEpsilon);
	}

	public bool isAtStartPosition () {
		if (mIsPosBoundsEnabled) {return MbMathTools.IsEqual(getPosition(), mPosBoundsStart, mEpsilon);}
		return isAtStart();
	}

	/// <summary>
	/// Maps the position into [0,1] relative to the bounds, e.g. bounds [0.2,0.6] with position 0.5
	/// gives 0.75. Equal bounds divide by zero.
	/// </summary>
	public float getRatioPosition () {
		float lPos = getPosition();
		if (mIsPosBoundsEnabled) {
			if (lPos<mPosBoundsStart) {
				lPos=mPosBoundsStart;
			} else if (lPos>mPosBoundsEnd) {
				lPos=mPosBoundsEnd;
			}
			return (lPos-mPosBoundsStart)/(mPosBoundsEnd-mPosBoundsStart);
		}
		if (lPos<C_POS_START) {
			lPos=C_POS_START;
		} else if (lPos>C_POS_END) {
			lPos=C_POS_END;
		}
		return (lPos-C_POS_START);
	}
	
	public bool isAtEndPosition () {
		if (mIsPosBoundsEnabled) {return MbMathTools.IsEqual(getPosition(), mPosBoundsEnd, mEpsilon);}
		return isAtEnd();
	}

	/**
	 * Compute the movements bounds regarding one transform in world space.
	 * So you have to retrieve any orientation and position as local space.
	 * @param  GameObject       pObject             Target Transform
	 * @param  Quaternion       pStartOrientation   World space orientation
	 * @param  Quaternion       pEndOrientation     World space orientation
	 * @param  Vector3          pStartPosition      World space position
	 * @param  Vector3          pEndPosition        World space position
	 */
	public void getMovementsBounds (GameObject pObject, out Quaternion pStartOrientation, out Quaternion pEndOrientation, out Vector3 pStartPosition, out Vector3 pEndPosition) {
		if (pObject != null) {
			bool lWasActive = mIsActive;
			if (!lWasActive) {activate();}
			float lPrevPosition = getPosition();
			// Speed is saved before pause(), which zeroes it, so it can be restored afterwards.
			float lPrevSpeed    = mState.normalizedSpeed;
			pause();

			setPosition(C_POS_START);
			// Sample() applies the new time to the transforms, so the pose read next belongs to
			// this position.
			mObject.Sample();
			pStartOrientation = pObject.transform.rotation;
			pStartPosition    = pObject.transform.position;

			setPosition(C_POS_END);
			mObject.Sample();
			pEndOrientation = pObject.transform.rotation;
			pEndPosition    = pObject.transform.position;

			// An inactive clip goes back to inactive, and deactivate() resets its time to 0. An
			// active clip gets back its previous time and speed.
			if (!lWasActive) {
				deactivate();
			} else {
				setPosition(lPrevPosition);
				setInternalSpeed(lPrevSpeed);
				mObject.Sample();
				if (lPrevSpeed != 0) {play(lPrevSpeed);}
			}
		} else {
			pStartOrientation = Quaternion.identity;
			pEndOrientation   = Quaternion.identity;
			pStartPosition    = Vector3.zero;
			pEndPosition      = Vector3.zero;
		}
	}

	/// <summary>
	/// Straight-line distance between the part's start and end world positions, times pScale.
	/// Rotation and path length are ignored, so a clip ending where it began gives 0.
	/// </summary>
	public float computeRealMovementRange (GameObject pObject, float pScale) {
		Quaternion lStartRotation, lEndRotation;
		Vector3    lStartPos, lEndPos;
		getMovementsBounds(pObject, out lStartRotation, out lEndRotation, out lStartPos, out lEndPos);
		return Vector3.Distance(lStartPos, lEndPos) * pScale;
	}

	/**
	 * Turn the animation state as active.
	 */
	private void activate () {
		// First use sets the time to 0 with speed 0 and enables the state through Blend.
		if (!mIsActive) {
			setInternalSpeed(0.0f);
			setInternalTime(C_POS_START);
			blend();
			mIsActive = true;
		} else {
			// The component has stopped the clip, for example after it finished. The time is
			// pulled back into [0,1] and kept paused.
			if (!mObject.IsPlaying(mAnimationName)) {
				clampPosition();
				setInternalSpeed(0.0f);
				blend();
			} else if (mObject[mAnimationName].wrapMode != WrapMode.Loop) {
				// If it's no looping add security if time reach 1.0,
				// which result to malfunctions
				clampPosition();
			}
		}
	}

	/**
	 * Turn the animation state as inactive.
	 */
	private void deactivate () {
		if (mIsActive) {
			mObject.Stop(mAnimationName);
			setInternalSpeed(0.0f);
			setInternalTime(C_POS_START);
			mIsActive = false;
		}
	}

	private void setInternalSpeed (float pSpeed) {
		// Both raw and normalized fields are written so they stay consistent.
		mState.speed           = pSpeed;
		mState.normalizedSpeed = pSpeed;
	}

	private void setInternalTime (float pTime) {
		mState.time           = pTime;
		mState.normalizedTime = pTime;
	}

	//** FOR SPECIFIC LEGACY (ie not exposed as public), use play() instead **

	private void blend () {
		mObject.Blend(mAnimationName);
	}

	private void crossfade () {
		mObject.CrossFade(mAnimationName);
	}

	private void crossFadeQueue () {
		mObject.CrossFadeQueued(mAnimationName);
	}

	private void playWithoutBlending () {
		mObject.Play(mAnimationName);
	}

	private void clampPosition () {
		float lPos = mObject[mAnimationName].normalizedTime;
		if (lPos > C_POS_END) {
			setInternalSpeed(0.0f);
			setInternalTime(C_POS_END);
			return;
		}
		if (lPos < C_POS_START) {
			setInternalSpeed(0.0f);
			setInternalTime(C_POS_START);
		}
	}

} //MbAnimation

} // namespace Quarevo.Animations
