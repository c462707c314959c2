using System;
using System.Collections.Generic;

using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartCaissonControllerAutopilot 
{ 
    using Quarevo.Logger;

	using CartCaissonController;

    /// <summary>
    /// Sets the active bornes for each new log, then moves all caissons, as one relative command,
    /// to place the log for the active cut step.
    /// </summary>
    public class WFCartCaissonControllerAutopilot : WFCartCaissonController
    {
		#region Private Variables

		protected string mLastBillonUID;
        #endregion

        /// <summary>
        /// command starts at high speed every update and is lowered only close to the target.
        /// </summary>
        protected static readonly float C_AUTOPILOT_HIGH_SPEED = WFCartCaissonController.C_CAISSONS_DIVISION_HIGH_SPEED;
	    protected static readonly float C_AUTOPILOT_LOW_SPEED = WFCartCaissonController.C_CAISSONS_DIVISION_LOW_SPEED;

		#region Public Methods

		public WFCartCaissonControllerAutopilot(WFHeadrigG4Tool pTool)
		:base(pTool)
        {
			mLastBillonUID = string.Empty;
        }

        /// <summary>
        /// Function called when an event occured and was validated according to required Tool's state.
        /// </summary> 
        /// <param name="pAction">Action whom event occured.</param>
        /// <param name="pValue">Value of the event. true or false if button event, speed percentage if analog event.</param>
        /// <param name="pSender">Sender of the event. Web-interface/hmi or Software/ie (interface extension)</param>
        /// 
        public override void autopilotOnEvent(WFAction pAction, float pValue,
											 WFEventSender pSender)
		{
			// Only borne commands sent by the autopilot refresh the borne selection UI.
			if (pSender == WFEventSender.INTERNAL)
			{
				// 1.7 and Inferior
				if (pAction == WFAction.ACT_BORNE_1_ON || pAction == WFAction.ACT_BORNE_1_OFF || pAction == WFAction.ACT_BORNE_1_TOGGLE ||
					pAction == WFAction.ACT_BORNE_2_ON || pAction == WFAction.ACT_BORNE_2_OFF || pAction == WFAction.ACT_BORNE_2_TOGGLE ||
					pAction == WFAction.ACT_BORNE_3_ON || pAction == WFAction.ACT_BORNE_3_OFF || pAction == WFAction.ACT_BORNE_3_TOGGLE ||
					pAction == WFAction.ACT_BORNE_4_ON || pAction == WFAction.ACT_BORNE_4_OFF || pAction == WFAction.ACT_BORNE_4_TOGGLE)
				{
					mTool.updateBorneSelectionDivisionUI();
				}
			}
		}

		protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
		{
			// The base class handles the event first. The UI refresh then reflects the state after
			// it.
			base.onValidatedEventImpl(pAction, pValue, pSender);

			// Everything below is done to respect the automatic provisionning. The HMI is updated.
			if (pSender == WFEventSender.INTERNAL)
			{
				// 1.7 and inferior
				if (pAction == WFAction.ACT_BORNE_1_ON || pAction == WFAction.ACT_BORNE_1_OFF || pAction == WFAction.ACT_BORNE_1_TOGGLE ||
					pAction == WFAction.ACT_BORNE_2_ON || pAction == WFAction.ACT_BORNE_2_OFF || pAction == WFAction.ACT_BORNE_2_TOGGLE ||
					pAction == WFAction.ACT_BORNE_3_ON || pAction == WFAction.ACT_BORNE_3_OFF || pAction == WFAction.ACT_BORNE_3_TOGGLE ||
					pAction == WFAction.ACT_BORNE_4_ON || pAction == WFAction.ACT_BORNE_4_OFF || pAction == WFAction.ACT_BORNE_4_TOGGLE)
				{
					mTool.updateBorneSelectionDivisionUI();
				}
			}
		}

		public override void update()
        {
			float command = C_AUTOPILOT_HIGH_SPEED;

			if (isAutopilotEnabled())
			{
				float relativeCommand = 0;
				WFHeadrigG4Billon billon = mTool.getProcessedBillon();

				if (billon != null && billon.isValid())
				{
					if (billon.isOnCart())
					{
						// First update for a new log: only the borne on/off states are set, and
						// the update returns before any caisson move. On/off is sent only for
						// bornes whose state differs from the expected one.
						if (mLastBillonUID != billon.UID)
						{
							// Try to check borne states as soon as possible to set HMI correctly
							bool borne1State = this.mTool.CartElement.getExpectedAutopilotProvisioningBorneState(billon.getLengthMM(), WFBorneId.BID_1);
							bool borne2State = this.mTool.CartElement.getExpectedAutopilotProvisioningBorneState(billon.getLengthMM(), WFBorneId.BID_2);
							bool borne3State = this.mTool.CartElement.getExpectedAutopilotProvisioningBorneState(billon.getLengthMM(), WFBorneId.BID_3);
							bool borne4State = this.mTool.CartElement.getExpectedAutopilotProvisioningBorneState(billon.getLengthMM(), WFBorneId.BID_4);

							if (borne1State != this.mTool.CartElement.isBorneEnabled(WFBorneId.BID_1))
							{
								this.checkAndSendIfValid((borne1State ? WFAction.ACT_BORNE_1_ON : WFAction.ACT_BORNE_1_OFF), 0, WFEventSender.INTERNAL, false);
							}
							if (borne2State != this.mTool.CartElement.isBorneEnabled(WFBorneId.BID_2))
							{
								this.checkAndSendIfValid((borne2State ? WFAction.ACT_BORNE_2_ON : WFAction.ACT_BORNE_2_OFF), 0, WFEventSender.INTERNAL, false);
							}
							if (borne3State != this.mTool.CartElement.isBorneEnabled(WFBorneId.BID_3))
							{
								this.checkAndSendIfValid((borne3State ? WFAction.ACT_BORNE_3_ON : WFAction.ACT_BORNE_3_OFF), 0, WFEventSender.INTERNAL, false);
							}
							if (borne4State != this.mTool.CartElement.isBorneEnabled(WFBorneId.BID_4))
							{
								this.checkAndSendIfValid((borne4State ? WFAction.ACT_BORNE_4_ON : WFAction.ACT_BORNE_4_OFF), 0, WFEventSender.INTERNAL, false);
							}

							mLastBillonUID = billon.UID;

							base.update();
							return;
						}

						// The HMI is updated. Wait for the change to be finished before doing anything else with the carts. It can generate problems
						if (this.mTool.CartElement.hasSomeAutopilotBorneChangingState())
						{
							base.update();
							return;
						}

						if (billon.isLocked())
						{
							if (WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
							{
								if (mTool.getConsignManager().hasActiveStep())
								{
									WFHeadrigG4ConsignStep step = mTool.getConsignManager().getActiveStep();
									// With caissons at +-180deg, the active Step can be the evacuation
									//  In this case, the consign is to only rotate billon. 
									//  We have to take the following step in this case to evaluate the position autopilot
									if (step.isRotationOnly() 
										&& WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
									{
										Queue<WFHeadrigG4ConsignStep>.Enumerator remainingStepsEnumerator = mTool.getConsignManager().getActiveRemainingSteps().GetEnumerator();
										if (remainingStepsEnumerator.MoveNext() && remainingStepsEnumerator.MoveNext())
										{
											step = remainingStepsEnumerator.Current;
										}
									}

									// Evacuation: the caissons shift once, and a shift already in
									// place is not sent again.
									if (step.isEvacuation())
									{
										/*Move backward to center the evacutation bar*/
										if (!this.isShifted())
										{
											this.checkAndSendIfValid(WFAction.ACT_CART_SHIFT, 0, WFEventSender.INTERNAL, false);
										}
										
									}
                                    else if (!step.isRotationOnly())
                                    {
                                        Boolean autopilotRequired = false;
                                        // Mono cut moves the caissons only while the log is before
                                        // the blade, and shifts them after the blade. Other
                                        // cutters move them whenever the log is clear of the
                                        // blade.
                                        if (mTool.getCutterType() == WFCutterType.MONO_CUT)
                                        {
                                            if (billon.isAfterBlade() && !billon.isOverOrFrontOfBlade())
                                            {
                                                if (!this.isShifted())
                                                {
                                                    this.checkAndSendIfValid(WFAction.ACT_CART_SHIFT, 0, WFEventSender.INTERNAL, false);
                                                }
                                            }
                                            if (billon.isBeforeBlade())
                                            {
                                                autopilotRequired = true;
                                            }
                                        }
                                        else if (!billon.isOverOrFrontOfBlade())
                                        {
                                            autopilotRequired = true;
                                        }
                                        if (autopilotRequired)
                                        {
                                            /*Move caissons according to the cut step/program. */
                                            Boolean forward;
                                            getDeltaPositionFromDivisionProgram(out forward);
                                            // A program that requires forward motion is applied as
                                            // a whole, in place of correcting a single cut
                                            // distance.
                                            if (forward)
                                            {
                                                /*Billon is not in the correct position. Caissons must be closed before re-opening them (to close the two last sensors)*/
                                                applyDivisionProgram();
                                            }
                                            else
                                            {
                                                float cutSize = step.getCutSize();
                                                // A cut size of zero or less means the step gives
                                                // none, so the dosse size for this log is used.
                                                if (cutSize <= 0.0f)
                                                {
                                                    /*No cut size specified. Get parameter from BOM*/
                                                    cutSize = getDefaultDosseCutSizeInFlottant(billon);
                                                }

                                                /*ConsignStep doesn't detail the cut. Autopilot function*/
                                                float errorMM = billon.getCutPositionError(cutSize, mTool.getRefDistanceMM());
                                                float absError = Math.Abs(errorMM);
                                                // Inside the global tolerance nothing is sent.
                                                // Beyond C_CAISSON_SLOW_DISTANCE_UNITY the speed
                                                // stays at high.
                                                if (absError > WFConstants.C_GLOBAL_POSITION_TOLERANCE)
                                                {
                                                    if (absError <= C_CAISSON_SLOW_DISTANCE_UNITY)
                                                    {
                                                        float caissonUnderDistance = mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.AnimationDistance * WFConstants.C_MM_TO_UNITY;
                                                        // Near the target the speed is proportional to the
                                                        // remaining error, as a fraction of the caisson
                                                        // travel in Unity units. For example, an error of
                                                        // 0.05 over a travel of 0.5 gives 0.1.
                                                        command = absError / caissonUnderDistance;
                                                    }

                                                    if (errorMM > 0.0f)
                                                    {
                                                        /*Need to go forward to the length end*/
                                                        relativeCommand = command;

                                                        //Important: check if the command can be executed at the time of this event is applied (because of delay)
                                                        if (mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtEndPosition())
                                                        {
                                                            MbLogger.LogError("Autopilot can't perform given consign. Unstacking it");
                                                            mTool.getConsignManager().unstackStep();
                                                        }
                                                    }
                                                    else if (errorMM < 0.0f)
                                                    {
                                                        /*Need to go backward to the length start*/
                                                        relativeCommand = -command;

                                                        //Important: check if the command can be executed at the time of this event is applied (because of delay)
                                                        if (mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition())
                                                        {
                                                            MbLogger.LogError("Autopilot can't perform given consign. Unstacking it");
                                                            mTool.getConsignManager().unstackStep();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
								}
							}
							else
							{
								// The log is not oriented yet: the caissons are pulled back, or on
								// mono cut the shift is applied after the blade.
								if (mTool.getCutterType() == WFCutterType.MONO_CUT)
								{
									if (billon.isAfterBlade() && !billon.isOverOrFrontOfBlade())
									{
										if (!this.isShifted())
										{
											this.checkAndSendIfValid(WFAction.ACT_CART_SHIFT, 0, WFEventSender.INTERNAL, false);
										}
									}
									// Don't send any command if the tool is between the two panels. If it is a cut, the cut should be completed first. If it is a retake
									// circuit, the tool must stay in this position to avoid a rolling back of the corrected butt.
									else if (!billon.isAfterBlade() && !billon.isOverOrFrontOfBlade())
									{
										relativeCommand = -command;
									}
								}
								else if (!mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition())
								{
									relativeCommand = -command;
								}
							}
						}
						else
						{
							WFHeadrigG4ConsignStep step = mTool.getConsignManager().getActiveStep();
							// With caissons at +-180deg, the active Step can be the evacuation
							//  In this case, the consign is to only rotate billon. 
							//  We have to take the following step in this case to evaluate the position autopilot
							if (step != null
								&& step.isRotationOnly()
								&& WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
							{
								// Same skip as above: the second remaining step replaces a
								// rotation-only active step. Here step may be null and is checked.
								Queue<WFHeadrigG4ConsignStep>.Enumerator remainingStepsEnumerator = mTool.getConsignManager().getActiveRemainingSteps().GetEnumerator();
								if (remainingStepsEnumerator.MoveNext() && remainingStepsEnumerator.MoveNext())
								{
									step = remainingStepsEnumerator.Current;
								}
							}

							// Allow claws to be HORIZONTAL_POS_WEAK if consign is not evacuation or claws are not in VERTICAL_POS.
							if (step != null && isSomeClawsHorizontalPosStrong())
							{
								this.checkAndSendIfValid(WFAction.ACT_CART_CLAWS_POS_WEAK, 0, WFEventSender.INTERNAL, false);
							}

							if (mTool.CartElement.isAutopilotBillonRotationAllowed()
								&& mTool.areAllRotateMecaDown()
								// Rotate fast for evacuation process speed
								&& (mTool.getConsignManager().getActiveStep()?.isEvacuation() ?? false))
							{
								relativeCommand = command;
							}
							else if (!billon.getState().CollideCartCaissons)
							{
								// If the cart is not clamping, autopilot tries to go to the start position
								relativeCommand = command;
							}
						}
					}
					else if (!mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition())
					{
						// If it's time to stop, don't trust the caisson. Go back in start position quickly.
						relativeCommand = -command;
					}
				}
				else if (!mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition())
				{
					// If it's time to stop, don't trust the caisson. Go back in start position quickly.
					relativeCommand = -command;
				}
				// resetCutReference runs before every non-zero caisson command. The
				// null-conditional covers the paths where billon is null.
				if (relativeCommand != 0)
				{
					billon?.resetCutReference();
					// If the move is rejected, a zero speed is sent so earlier motion does not
					// continue.
					if (!this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD, relativeCommand, WFEventSender.INTERNAL, false))
					{
						// Send null speed to avoid loosing the billon position
						this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD, 0, WFEventSender.INTERNAL, false);
					}
				}
			}

			base.update();
		}

		/// <summary>
		/// Function return true when auto move is done (when nothing is to be done by the autopilot)
		///  
		/// Function used to synchronize the cart's movement from the carts' controller. (The cart can move only if the caissons are shifted)
		///  
		/// Specific part :  Test if billon is on cart and specific condition for Dosse correspond to the caisson position on the Length of the billon
		///  
		/// 
		/// </summary>
		/// <returns>boolean</returns>
		public bool isAutoMoveDone()
		{
			// Check if nothing is to be done
			if (mTool.getDivisionProgram().getCommandsQuantity() == 0
				 || !mTool.getConsignManager().hasActiveStep()
				 || mTool.getProcessedBillon() == null)
			{
				return true;
			}
			WFHeadrigG4Billon billon = mTool.getProcessedBillon();
			if (mTool.getCutterType() == WFCutterType.MONO_CUT)
			{
				if (billon.isAfterBlade() && !billon.isOverOrFrontOfBlade())
				{
					// After the blade on mono cut, the only thing still needed is the shift.
					if (!this.isShifted())
					{
						return false;
					}
					return true;
				}
				else if (!billon.isBeforeBlade())
				{
					return true;
				}
			}
			else if (billon.isOverOrFrontOfBlade())
			{
				return true;
			}

			Boolean applyProgram;
			getDeltaPositionFromDivisionProgram(out applyProgram);

			if (applyProgram)
			{
				//If we apply a program, check if it's completely done. If so, return true. 
				//  Otherwise, return false to move them so at least they will be split according to the program
				return mTool.getDivisionProgram().isApplyed();
			}
			else
			{
				/*No program. Check if position is fine with the step*/
				float length = 0.0f;
				WFHeadrigG4ConsignStep step = mTool.getConsignManager().getActiveStep();
				// With caissons at +-180deg, the active Step can be the evacuation
				//  In this case, the consign is to only rotate billon. 
				//  We have to take the following step in this case to evaluate the position autopilot
				if (step.isRotationOnly())
				{
					Queue<WFHeadrigG4ConsignStep>.Enumerator remainingStepsEnumerator = mTool.getConsignManager().getActiveRemainingSteps().GetEnumerator();
					if (remainingStepsEnumerator.MoveNext() && remainingStepsEnumerator.MoveNext())
					{
						step = remainingStepsEnumerator.Current;
					}
				}
				// Only a dosse step gives its own length. Any other cut type, or a size of zero or
				// less, uses the default for this log.
				if (step.getCutType() == WFCutContext.CC_DOSSE)
				{
					length = step.getCutSize();
				}
				if (length <= 0.0f)
				{
					/*No cut size specified. Get parameter from BOM*/
					length = this.getDefaultDosseCutSizeInFlottant(billon);
				}
				
				if (Math.Abs(mTool.getProcessedBillon().getCutPositionError(length, mTool.getRefDistanceMM())) <= WFConstants.C_GLOBAL_POSITION_TOLERANCE)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Function used to get the correct Dosse cut size from the BOM (and more specifically from the billon/BoM parameters)
		/// </summary>
		/// <param name="pBillon">the current Billon (to get the length (and other parameters))</param>
		/// <returns>float</returns>
		private float getDefaultDosseCutSizeInFlottant(WFHeadrigG4Billon pBillon)
		{
			WFBillonParameters.WFAutopilotDosseCutSize autopilotCutSizes = pBillon.getAutopilotDosseCutSize();
			float dosseCutSize = autopilotCutSizes.CutSizeMM;
			// Humpback logs use HBFirstCutSizeMM, but only before their first cut (cut quantity
			// 0). After that, CutSizeMM is used.
			if (pBillon.isHumpback() && pBillon.getCutQuantity() == 0)
			{ //Humpback has no special cut size after the first cut
				dosseCutSize = autopilotCutSizes.HBFirstCutSizeMM;
			}
			return dosseCutSize;
		}

		#endregion
	}
}
