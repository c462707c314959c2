/*
 * Binds an animation, looked up by name in an MbAnimations set, to an optional named object under
 * that set's root, and measures how far that object travels between the animation's start and end.
 * Constructors without an MbAnimations only store names, so initialize must be called to fill
 * Animation, Object and AnimationDistance. initialize logs and returns early on a missing
 * animation or object, leaving the later properties unset, and returns this for chaining.
 */
using UnityEngine;

using Quarevo.Rendering;
using Quarevo.Logger;

namespace Quarevo.Animations {

public class MbAnimatedObject {
	public string    AnimationName     {get; protected set;}
	public string    ObjectName        {get; protected set;}
	public MbAnimation Animation         {get; protected set;}
	public GameObject  Object    {get; protected set;}
	public float       AnimationDistance {get; protected set;}

	public MbAnimatedObject (string pAnimationName, string pObjectName) {
		AnimationName = pAnimationName;
		ObjectName    = pObjectName;
	}

	public MbAnimatedObject (string pAnimationName) : this(pAnimationName, null) {}

	public MbAnimatedObject (string pAnimationName, MbAnimations pAnimations, float pScale) : this(pAnimationName, null, pAnimations, pScale) {}

	public MbAnimatedObject (string pAnimationName, string pObjectName, MbAnimations pAnimations, float pScale) {
		AnimationName = pAnimationName;
		ObjectName    = pObjectName;
		initialize(pAnimations, pScale);
	}

	/// <summary>
	/// Defaults to scale 1 and epsilon 0.
	/// </summary>
	public MbAnimatedObject initialize (MbAnimations pAnimations) {return initialize(pAnimations, 1.0f, 0);}

	public MbAnimatedObject initialize (MbAnimations pAnimations, float pScale) {return initialize(pAnimations, pScale, 0);}

	public MbAnimatedObject initialize (MbAnimations pAnimations, float pScale, float pEpsilon) {
		// getAnimation returns null for an unknown name.
		Animation = pAnimations.getAnimation(AnimationName);
		if (Animation == null) {
			MbLogger.LogError("MbAnimatedObject.initialize: unable to find animation '" + AnimationName + "'");
			return this;
		}
		// setEpsilon stores the absolute value, so a negative epsilon acts as its magnitude.
		Animation.setEpsilon(pEpsilon);
		if (ObjectName != null) {
			Object = MbGameObjectTools.FindByName(ObjectName, pAnimations.getRootObject());
			if (Object == null) {
				MbLogger.LogError("MbAnimatedObject.initialize: unable to find object '" + ObjectName + "' on animation '" + AnimationName + "'");
				return this;
			}
			// Straight-line world distance between the object's positions at animation start and
			// end, times pScale; e.g. start (0,0,0), end (0,2,0), scale 0.5 gives 1.
			AnimationDistance = Animation.computeRealMovementRange(Object, pScale);
		}
		return this;
	}

} // class MbAnimatedObject

} // namespace Quarevo.Animations
