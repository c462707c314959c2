/*
 * Describes one procedural movement as a maximum translation and rotation and produces the partial
 * offsets for a position along it. Offsets are recomputed and cached in setAnimationPosition, so
 * the getters return values from the last call; both constructors start at position 0, giving zero
 * translation and identity rotation.
 */
using UnityEngine;

namespace Quarevo.Animations {
public class MbCombinedAnimationInfo {
	protected Vector3    mMaxTranslation;
	protected Quaternion mMaxRotation;
	protected Vector3    mCurTranslationOffset;
	protected Quaternion mCurRotationOffset;
	protected float      mAnimationPosition;

	public MbCombinedAnimationInfo (GameObject pObjectTarget, GameObject pObjectOrigin) {
		// World-space vector from origin to target.
		mMaxTranslation = pObjectTarget.transform.position - pObjectOrigin.transform.position;
		// The rotation that takes the origin orientation to the target one, in the origin's local space.
		mMaxRotation    = Quaternion.Inverse(pObjectOrigin.transform.rotation) * pObjectTarget.transform.rotation;
		setAnimationPosition(0f);
	}

	public MbCombinedAnimationInfo (Vector3 pMaxTranslation, Quaternion pMaxRotation) {
		mMaxTranslation = pMaxTranslation;
		mMaxRotation    = pMaxRotation;
		setAnimationPosition(0f);
	}

	public void setAnimationPosition (float pPos) {
		mAnimationPosition    = pPos;
		// Translation scales linearly, e.g. max (0,0,4) at 0.25 gives (0,0,1); the position is not
		// clamped, while Quaternion.Lerp clamps its t to [0,1], so 1.5 extends the translation but
		// not the rotation.
		mCurTranslationOffset =  mMaxTranslation * getAnimationPosition();
		mCurRotationOffset   =  Quaternion.Lerp(Quaternion.identity, mMaxRotation, getAnimationPosition());
	}

	public float getAnimationPosition () {return mAnimationPosition;}

	public Vector3    getTranslationOffset () {return mCurTranslationOffset;}
	public Quaternion getRotationOffset    () {return mCurRotationOffset;}
	/// <summary>
	/// Length of the full translation only; the rotation is not counted.
	/// </summary>
	public float getRange () {return mMaxTranslation.magnitude;}
}

} // namespace Quarevo.Animations
