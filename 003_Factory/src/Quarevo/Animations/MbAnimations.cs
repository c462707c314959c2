/*
 * Wraps each state of a GameObject's legacy Animation component in an MbAnimation keyed by state
 * name and serves lookups by name. The set is built once in the constructor; an object without an
 * Animation component gives an empty set.
 */
using System.Collections.Generic;
using UnityEngine;

using Quarevo.Rendering;
using Quarevo.Logger;

namespace Quarevo.Animations {

public class MbAnimations {
	protected GameObject mObject;
	protected Dictionary<string, MbAnimation> mAnimations;

	public MbAnimations (GameObject pObject) {
		mObject      = pObject;
		mAnimations  = new Dictionary<string, MbAnimation>();

		if (mObject.GetComponent<Animation>() != null) {
			foreach (AnimationState vAnim in mObject.GetComponent<Animation>()) {
				mAnimations[vAnim.name] = new MbAnimation(vAnim.name, mObject.GetComponent<Animation>());
			}
			// Runs after every wrapper exists, setting each state's weight to 1 so none is left
			// partly blended.
			foreach (KeyValuePair<string, MbAnimation> vKVPair in mAnimations) {
				vKVPair.Value.fixWeight();
			}
		}
	}

	public MbAnimation getAnimation (string pName) {
		if (mAnimations.ContainsKey(pName)) {return mAnimations[pName];}
		return null;
	}

	public List<string> getAvailableAnimations () {
		// Returns a copy of the keys, so changing the list does not touch the dictionary.
		var lRet = new string[mAnimations.Keys.Count];
		mAnimations.Keys.CopyTo(lRet, 0);
		return new List<string>(lRet);
	}

	public bool hasAnimation (string pName) {
		// Builds a fresh key list on each call and scans it linearly.
		return getAvailableAnimations().Contains(pName);
	}

	public int getAnimationCount () {
		return mAnimations.Count;
	}

	public GameObject getRootObject () {return mObject;}

} // Class MbAnimations

} // Namespace Quarevo.Animations
