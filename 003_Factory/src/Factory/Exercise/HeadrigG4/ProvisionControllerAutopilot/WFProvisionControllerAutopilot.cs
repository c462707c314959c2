/*
 * This drives a billon through provisioning: first on the conveyor, then at the butee, then on the
 * cart. Four timestamps each start when their stage is first seen, and each holds that stage's
 * action until its delay has passed. mLastBillonUID makes the conveyor start happen once per
 * billon. With autopilot off, only that delayed conveyor start still runs.
 */
using Quarevo.Logger;
using UnityEngine;
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.ProvisionControllerAutopilot
{
	using ProvisionController;

	public class WFProvisionControllerAutopilot : WFProvisionController
	{
		/// <summary>
		/// A value of zero means "not started". Each timer is set from MbUtilities.GetExecutionTime
		/// on the first update that sees its stage, and is compared through GetExecutionTimeSince.
		/// </summary>
		protected long mOnConveyorTimer;
		protected long mOnClosedButeeTimer;
		protected long mOnOpenedButeeTimer;
		protected long mOnCartTimer;
		/// <summary>
		/// Holds the UID of the billon whose conveyor was last started. Both branches of update
		/// read and write it, so switching the autopilot on or off does not start the conveyor
		/// twice for one billon.
		/// </summary>
		protected string mLastBillonUID;

		public WFProvisionControllerAutopilot(WFHeadrigG4Tool pTool)
		: base(pTool)
		{
			mLastBillonUID = string.Empty;
			resetTimers();
		}

		protected void resetTimers()
		{
			mOnConveyorTimer = 0;
			mOnClosedButeeTimer = 0;
			mOnOpenedButeeTimer = 0;
			mOnCartTimer = 0;
		}

		public override void update()
		{
			if (isAutopilotEnabled())
			{
				WFHeadrigG4Billon billon = mTool.getProcessedBillon();
				if (billon != null && billon.isValid())
				{
					if (billon.isOnProvisionConveyor())
					{
						if (mLastBillonUID != billon.UID)
						{
							if (mTool.Butee.Animation.isAtEndPosition())
							{
								this.checkAndSendIfValid(WFAction.ACT_BUTEE_CLOSE, 0.0f, WFEventSender.INTERNAL, false);
							}
							if (mOnConveyorTimer == 0)
							{
								mOnConveyorTimer = MbUtilities.GetExecutionTime();
							}
							// For example, the conveyor starts on the first update more than 500
							// after the billon was first seen on it. After that, every timer is
							// cleared for the next stage.
							if (MbUtilities.GetExecutionTimeSince(mOnConveyorTimer) > C_TIME_TO_WAIT_BEFORE_STARTING_CONVEYOR)
							{
								this.checkAndSendIfValid(WFAction.ACT_PROVISION_CONVEYOR_ON, 0.0f, WFEventSender.INTERNAL, false);
								mLastBillonUID = billon.UID;
								resetTimers();
							}
						}
					}
					else if (billon.isOnProvisionConveyorButee())
					{
						if (mTool.Butee.Animation.isAtStartPosition())
						{
							if (mOnClosedButeeTimer == 0)
							{
								mOnClosedButeeTimer = MbUtilities.GetExecutionTime();
							}
							if (MbUtilities.GetExecutionTimeSince(mOnClosedButeeTimer) > C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE)
							{
								// The timer is cleared only when the command is accepted. A
								// refused open is retried on each later update, because the delay
								// has already passed.
								if (this.checkAndSendIfValid(WFAction.ACT_BUTEE_OPEN, 0.0f, WFEventSender.INTERNAL, false))
								{
									mOnClosedButeeTimer = 0;
								}
							}
						}
						else if (!mTool.Butee.Animation.isAtEndPosition())
						{
							// The butee is between its two positions here, so it is closed again
							// while cart provisioning is not allowed.
							if (!mTool.isCartProvisioningAllowed())
							{
								this.checkAndSendIfValid(WFAction.ACT_BUTEE_CLOSE, 0.0f, WFEventSender.INTERNAL, false);
							}
						}
						else if (mTool.Butee.Animation.isAtEndPosition())
						{
							if (mOnOpenedButeeTimer == 0)
							{
								mOnOpenedButeeTimer = MbUtilities.GetExecutionTime();
							}
							if (MbUtilities.GetExecutionTimeSince(mOnOpenedButeeTimer) > C_TIME_TO_WAIT_BEFORE_CLOSING_BUTEE_WITH_BILLON_OVER)
							{
								if (this.checkAndSendIfValid(WFAction.ACT_BUTEE_CLOSE, 0.0f, WFEventSender.INTERNAL, false))
								{
									mOnOpenedButeeTimer = 0;
								}
							}
						}
					}
					else if (billon.isOnCart())
					{
						if (mTool.Butee.Animation.isAtEndPosition())
						{
							if (mOnCartTimer == 0)
							{
								mOnCartTimer = MbUtilities.GetExecutionTime();
							}
							if (MbUtilities.GetExecutionTimeSince(mOnCartTimer) > C_TIME_TO_WAIT_BEFORE_CLOSING_BUTEE)
							{
								if (this.checkAndSendIfValid(WFAction.ACT_BUTEE_CLOSE, 0.0f, WFEventSender.INTERNAL, false))
								{
									mOnCartTimer = 0;
								}
							}
						}
					}
				}
			}
			else
			{
				WFHeadrigG4Billon billon = mTool.getProcessedBillon();
				if (billon != null && billon.isValid())
				{
					if (mLastBillonUID != billon.UID)
					{
						if (billon.isOnProvisionConveyor())
						{
							if (mOnConveyorTimer == 0)
							{
								mOnConveyorTimer = MbUtilities.GetExecutionTime();
							}
							if (MbUtilities.GetExecutionTimeSince(mOnConveyorTimer) > C_TIME_TO_WAIT_BEFORE_STARTING_CONVEYOR)
							{
								this.checkAndSendIfValid(WFAction.ACT_PROVISION_CONVEYOR_ON, 0.0f, WFEventSender.INTERNAL, false);
								mLastBillonUID = billon.UID;
								// Only the conveyor timer is cleared here. The butee and cart
								// timers keep whatever values they had.
								mOnConveyorTimer = 0;
							}
						}
					}
				}
			}

			base.update();
		}


		#region Some Constant Values

		/// <summary>
		/// These delays are compared with MbUtilities.GetExecutionTimeSince results, so they use
		/// that method's time unit.
		/// </summary>
		protected static readonly long C_TIME_TO_WAIT_BEFORE_STARTING_CONVEYOR = 500;
		protected static readonly long C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE = 1500;
		protected static readonly long C_TIME_TO_WAIT_BEFORE_CLOSING_BUTEE = 1500;
		protected static readonly long C_TIME_TO_WAIT_BEFORE_CLOSING_BUTEE_WITH_BILLON_OVER = 2000;

		#endregion
	}
}
