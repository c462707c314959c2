/*
 * Switches a billon's physics between free, rotation-only and fully locked modes by adding or
 * removing a ConfigurableJoint and setting the Rigidbody's constraint flags. All changes go
 * through the Constraints setter, which does nothing when the requested mode is already the
 * current one.
 */
using UnityEngine;
using Quarevo.Rendering;

namespace Factory.Exercise.Headrig
{
	public class WFHeadrigBillonConstraintsComponent : MonoBehaviour
	{
		public enum WFConstraints {UNDEFINED, DEFAULT, ROTATION, LOCKED}
		public Rigidbody Rigidbody;
		/// <summary>
		/// This starts as UNDEFINED, the enum's zero value, so the first assignment of DEFAULT,
		/// ROTATION or LOCKED always takes effect.
		/// </summary>
		protected WFConstraints mConstraints;
		public WFConstraints Constraints
		{
			get {return mConstraints;}
			set {updateConstraints(value);}
		}

		protected void updateConstraints(WFConstraints pConstraints)
		{
			if(mConstraints != pConstraints)
			{
				// UNDEFINED has no case, so setting it only updates the stored mode.
				switch(pConstraints)
				{
				case WFConstraints.DEFAULT:
					// DEFAULT allows rotation about X and Z, locks rotation about Y, and freezes
					// the X position. Assigning Rigidbody.constraints replaces any earlier flags.
					ConfigurableJoint lJointDefault = getJoint();
					lJointDefault.angularXMotion = ConfigurableJointMotion.Free;
                    lJointDefault.angularYMotion = ConfigurableJointMotion.Locked;
                    lJointDefault.angularZMotion = ConfigurableJointMotion.Free;
                    Rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
					break;
				case WFConstraints.ROTATION:
					// ROTATION leaves only rotation about X free.
					ConfigurableJoint lJointRotation = getJoint();
                    lJointRotation.angularXMotion = ConfigurableJointMotion.Free;
                    lJointRotation.angularYMotion = ConfigurableJointMotion.Locked;
                    lJointRotation.angularZMotion = ConfigurableJointMotion.Locked;
                    Rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
					break;	
				case WFConstraints.LOCKED:
					// LOCKED removes the joint and freezes every rotation and position axis.
					destroyJoint();
                    Rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ |
                        RigidbodyConstraints.FreezePositionY;
					break;
				}
				mConstraints = pConstraints;
			}
		}
		
		private ConfigurableJoint mJoint;
		/// <summary>
		/// The joint is created once and then reused. It is configured in world space and anchored
		/// at the object's local origin.
		/// </summary>
		private ConfigurableJoint getJoint()
		{
			if(mJoint == null)
			{
				mJoint = gameObject.AddComponent<ConfigurableJoint>();
				mJoint.configuredInWorldSpace = true;
				mJoint.anchor = Vector3.zero;
			}
			return mJoint;
		}
		
		private void destroyJoint()
		{
			MbGameObjectTools.DestroyImmediate<ConfigurableJoint>(ref mJoint);
		}
    }
}
