/*
 * Drives one object's transform from two MbCombinedAnimationInfo movements applied on top of the
 * pose it had at construction. Callers set positions on the infos and then call
 * updateObjectTransform; the constructor applies it once.
 */
using UnityEngine;

namespace Quarevo.Animations {
public class MbCombinedAnimations {
	protected Vector3   mStartPosition;
	protected Quaternion mStartRotation;
	protected GameObject mObject;
	protected MbCombinedAnimationInfo mAnimInfoA, mAnimInfoB;

	public MbCombinedAnimations (GameObject pObject, MbCombinedAnimationInfo pAnimInfoA, MbCombinedAnimationInfo pAnimInfoB) {
		mObject      = pObject;
		mAnimInfoA   = pAnimInfoA;
		mAnimInfoB   = pAnimInfoB;
		// Base pose captured once; moves made by other code are overwritten on the next update.
		mStartPosition = pObject.transform.position;
		mStartRotation = pObject.transform.rotation;
		updateObjectTransform();
	}

	public Vector3    getCurrentPosition () {return mObject.transform.position;}
	public Quaternion getCurrentRotation () {return mObject.transform.rotation;}
	public MbCombinedAnimationInfo getAnimationA () {return mAnimInfoA;}
	public MbCombinedAnimationInfo getAnimationB () {return mAnimInfoB;}

	public void updateObjectTransform () {
		mObject.transform.position = mStartPosition + mAnimInfoA.getTranslationOffset() + mAnimInfoB.getTranslationOffset();
		// Rotation A is applied before B; quaternion products are not commutative, so the order
		// matters.
		mObject.transform.rotation = mStartRotation * mAnimInfoA.getRotationOffset() * mAnimInfoB.getRotationOffset();
	}
}

} // namespace Quarevo.Animations
