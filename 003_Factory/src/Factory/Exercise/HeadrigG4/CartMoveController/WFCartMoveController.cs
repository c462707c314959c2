using Quarevo.Logger;
using Quarevo.Rendering;
using Factory.Application;
using Factory.Device;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartMoveController
{
	/// <summary>
	/// Moves the cart toward the speed that was commanded, approaching it through inertia, and lets
	/// only one speed action drive the cart at a time.
	/// </summary>
	public class WFCartMoveController : WFExerciseAController<WFHeadrigG4Tool>
	{
		public WFCartMoveController(WFHeadrigG4Tool pTool)
			: base(pTool)
		{
			mActionPriority = WFAction.ACT_UNKNOWN;
			mExpectedSpeed = 0f;
		}
		
		protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
		{
			if(pAction == WFAction.ACT_CART_CHANGE_SPEED || pAction == WFAction.ACT_CART_CHANGE_SPEED_INV)
			{
				float cartMoveSpeed = pValue;

				if(pAction == WFAction.ACT_CART_CHANGE_SPEED_INV)
				{
					cartMoveSpeed = -pValue;
				}
				
				// Converts the input into animation speed units; with a default animation speed of
				// 50 cm/s and a maximum of 100 cm/s, an input of 0.5 becomes 1.
				cartMoveSpeed /= mTool.CartElement.getDefaultAnimationSpeedCM_S() / (float)WFConstants.GetMaxCartSpeed(WFConstants.SpeedUnit.CM_S);
				
				// Once one speed action sends a nonzero value, the other is ignored until the
				// first one returns to zero.
				if(mActionPriority == WFAction.ACT_UNKNOWN || mActionPriority == pAction)
				{
					setExpectedSpeedCM_S(cartMoveSpeed);
					
					if(MbMathTools.IsEqual(cartMoveSpeed, 0))
					{
						mActionPriority = WFAction.ACT_UNKNOWN;
					}
					else
					{
						mActionPriority = pAction;
					}
				}
			}
		}
		
		protected void setExpectedSpeedCM_S(float pSpeed)
		{
			// Stops the target speed at the end the cart is already at, so the cart cannot push
			// past its travel limits.
			if(mTool.CartElement.isAtStartPosition() && pSpeed < 0.0f || 
				mTool.CartElement.isAtEndPosition() && pSpeed > 0.0f)
			{
				pSpeed = 0.0f;
			}
			
			mExpectedSpeed = pSpeed;
			
			updateSpeed();
		}
		
		protected void updateSpeed()
		{
			float expectInertia = mTool.getCartInertia();
			// With no inertia the target speed is applied at once.
			if(expectInertia <= 0)
			{
				mTool.CartElement.play(mExpectedSpeed);
				return;
			}
			if(expectInertia > C_MAX_INERTIA) // as infinite, there is a impossible to reach speed
			{
				expectInertia = C_MAX_INERTIA;
			}

			float cabinetSpeed = mTool.CartElement.getAnimationSpeed();
			
			//Reduce inertia is the cart starts to come back
			if(cabinetSpeed * mExpectedSpeed < 0) // When cabinetSpeed is positive and expectedSpeed is negative (send a negative value for acceleration)
			{
				float deceleration = mTool.getCartDeceleration();
				if(deceleration > expectInertia) // Deceleration cannot increase inertia
				{
					deceleration = expectInertia;
				}
				else if(deceleration <= 0) // when inertia is 0 it actually mean infinite.
				{
					deceleration = 1f;
				}
				expectInertia /= deceleration;
			}

			if(cabinetSpeed != mExpectedSpeed)
			{
				float deltaSpeed = cabinetSpeed - mExpectedSpeed;
				// the formula : expected speed == cabinet speed * (inertia / deltaTime) fact that after expectInertia frame the the cable-way was at expected speed
				float deltaAmount = UnityEngine.Time.deltaTime / expectInertia;
				if(deltaAmount > Mathf.Abs(deltaSpeed))
				{
					deltaAmount = Mathf.Abs(deltaSpeed);
				}
				// Speed need to be reduced 
				if(deltaSpeed > 0) 
				{
					deltaAmount = -deltaAmount;
				}
				float newSpeed = cabinetSpeed + deltaAmount;
				// Clamping to the target keeps the speed from overshooting it in either direction.
				if(deltaSpeed > 0)
				{
					if(newSpeed < mExpectedSpeed)
					{
						newSpeed = mExpectedSpeed;
					}
				}
				else
				{
					if (newSpeed > mExpectedSpeed)
					{
						newSpeed = mExpectedSpeed;
					}
				}
				mTool.CartElement.play (newSpeed);
			}
		}
			
		
		public override void update()
		{
			// The ramp has to advance every frame, not only when a command arrives.
			base.update();
			
			updateSpeed();
			
		}
		
		/** Inertia of cart (in sec) */
		protected static readonly float C_MAX_INERTIA = 20f;
		
		/** Represent which action has the priority in the cart move (or WFAction.ACT_UNKNOWN if no priority) */
		protected WFAction mActionPriority;
		
		/** Speed of cart set bu the commands, mTool will play a smooth transition until reaching this value (in WFConstants.SpeedUnit.CM_S)*/
		protected float mExpectedSpeed;
		
		/**
		* Get the speed in pSpeedUnit, as an absolute value
		*/
		public float getSpeed(WFConstants.SpeedUnit pSpeedUnit)
		{
			//Bit hacky, the speed is 0 is the cart reached a min or max pos
			//Needed since the cart has inertia and the animation remains running even if the cart don't move anymore
			if(mTool.CartElement.isAtStartPosition() || mTool.CartElement.isAtEndPosition())
			{
				return 0f;
			}
			
			if(pSpeedUnit == WFConstants.SpeedUnit.M_MIN)
			{
				// 0.6 converts cm/s to m/min: 1 cm/s is 0.6 m/min.
				return Mathf.Abs(mTool.CartElement.getAnimationSpeed()) * 
					mTool.CartElement.getDefaultAnimationSpeedCM_S() * 0.6f;
			}
			else if(pSpeedUnit == WFConstants.SpeedUnit.CM_S)
			{
				return Mathf.Abs(mTool.CartElement.getAnimationSpeed()) * 
					mTool.CartElement.getDefaultAnimationSpeedCM_S();
			}
			else
			{
				MbLogger.LogError("CartMoveController.getSpeed : unknwon speed unit " + pSpeedUnit);
				return Mathf.Abs(mTool.CartElement.getAnimationSpeed()) * mTool.CartElement.getDefaultAnimationSpeedCM_S();
			}
		}
	}
}
