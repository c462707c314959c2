/*
 * Builds an MbAnimatedObject for each animation found on a GameObject, pairing each animation with
 * an object of the same name found from that root and measuring its travel at the given scale.
 */
using System.Collections.Generic;
using UnityEngine;

using Quarevo.Logger;

namespace Quarevo.Animations {

public class MbObjectAnimations {
	protected Dictionary<string, MbAnimatedObject> mAnimations;

	public MbObjectAnimations (GameObject pObject, float pScale) {
		mAnimations = new Dictionary<string, MbAnimatedObject>();

		MbAnimations vAnims = new MbAnimations(pObject);
		List<string> vAvailableAnims = vAnims.getAvailableAnimations();
		foreach (string vAnimKey in vAvailableAnims) {
			// The animation name doubles as the object name, so distance is measured only when an
			// object with that name exists; otherwise initialize logs an error.
			mAnimations.Add(vAnimKey, new MbAnimatedObject(vAnimKey, vAnimKey));
			mAnimations[vAnimKey].initialize(vAnims, pScale);
		}
	}

	public MbAnimatedObject getAnimation (string pName) {
		if (mAnimations.ContainsKey(pName)) {return mAnimations[pName];}
		return null;
	}

	public List<string> getAvailableAnimations () {
		var lRet = new string[mAnimations.Keys.Count];
		mAnimations.Keys.CopyTo(lRet, 0);
		return new List<string>(lRet);
	}

	public int getAnimationCount () {
		return mAnimations.Count;
	}
}

}
