/*
 * Maps three joysticks to right, left and pedal roles, either automatically from the device type
 * when the platform is not IMMERSION or manually by waiting for a button press for each role. The
 * interface state calls preProcess every frame before it handles UI messages and calls process
 * afterwards. process turns calibration UI messages into the step to wait on, and the next
 * preProcess assigns whichever joystick then presses a button. Calibration counts as performed
 * once all three roles are set, and inversion options are applied when auto-mapping succeeds or
 * when the end message arrives.
 */
using Factory.Application;
using Factory.Device;
using Factory.UI;
using Quarevo.Device;
using Quarevo.Logger;
using Quarevo.UI;

namespace Factory.StateMachine
{
    public class WFCalibration
    {
        /// <summary>
        /// Role awaited in manual mode; CS_END means no button press is being waited for.
        /// </summary>
        public enum WFStep
        {
            CS_WAIT_BUT_JOY_RIGHT,
            CS_WAIT_BUT_JOY_LEFT,
            CS_WAIT_BUT_JOY_PEDAL,
            CS_END
        }

        private WFStep mStep;
        private MbAJoystick mRightJoystick;
        private MbAJoystick mLeftJoystick;
        private MbAJoystick mPedalJoystick;

        //Auto-calibration when the platform is not the immersion one
        private bool mIsAutoCalibrationEnabled;

        public WFCalibration()
        {
            // Auto-mapping starts enabled on every platform except IMMERSION; a calibration start
            // message turns it off, and nothing in this class turns it back on.
            if (WFSimulator.Platform == WFPlatform.IMMERSION)
            {
                mIsAutoCalibrationEnabled = false;
            }
            else
            {
                mIsAutoCalibrationEnabled = true;
            }

            // Starts with no roles assigned and no step awaited.
            reset();
        }

        public bool isPerformed()
        {
            // preProcess uses this to skip the device scan once all three roles are filled.
            return (mRightJoystick != null && mLeftJoystick != null && mPedalJoystick != null);
        }

        public void reset()
        {
            // reset leaves mIsAutoCalibrationEnabled unchanged, so a manual calibration stays
            // manual after a reset.
            mStep = WFStep.CS_END;
            mRightJoystick = null;
            mLeftJoystick = null;
            mPedalJoystick = null;
        }

        public MbAJoystick getRightJoystick()
        {
            return mRightJoystick;
        }

        public MbAJoystick getLeftJoystick()
        {
            return mLeftJoystick;
        }

        public MbAJoystick getPedalJoystick()
        {
            return mPedalJoystick;
        }

        public void preProcess(WFInterfaceContext pContext)
        {
            // Auto path: the platform is checked again here as well as through the flag.
            if (WFSimulator.Platform != WFPlatform.IMMERSION
                && mIsAutoCalibrationEnabled)
            {
                if (isPerformed())
                {
                    return;
                }

                MbAJoystick lRightJoystick = null;
                MbAJoystick lLeftJoystick = null;
                MbAJoystick lPedalJoystick = null;

                // Each device can take at most one role, tested in the order pedal, left, right,
                // so a device matched as pedal is never also taken as left or right; for each role
                // the first matching device wins.
                foreach (MbAJoystick joystick in pContext.getJoystickManager())
                {
                    if (lPedalJoystick == null && MbJoystickManager.isPedalBlockDevice(joystick))
                    {
                        lPedalJoystick = joystick;
                        
                        // The pedal device is wrapped in WFPedalBlockJoystick unless it already is
                        // one; the wrapper, not the raw device, is what gets stored.
                        if (joystick as WFPedalBlockJoystick == null)
                        {
                            var wrapper = new WFPedalBlockJoystick(joystick);
                            lPedalJoystick = wrapper;
                            MbLogger.LogWarning("Calibration: Installing PEDAL modifier on " + joystick.toString() + " [" + wrapper.getAxisValueString() + "]");
                        }
                    }
                    else if (lLeftJoystick == null && MbJoystickManager.isLeftDevice(joystick))
                    {
                        lLeftJoystick = joystick;
                    }
                    else if (lRightJoystick == null && MbJoystickManager.isRightDevice(joystick))
                    {
                        lRightJoystick = joystick;
                    }
                }

                // Roles are stored only when all three were found. A partial match stores nothing,
                // falls through to the manual branch, and the scan runs again next frame.
                if (lRightJoystick != null
                    && lLeftJoystick != null
                    && lPedalJoystick != null)
                {                        
                    mRightJoystick = lRightJoystick;
                    mLeftJoystick = lLeftJoystick;
                    mPedalJoystick = lPedalJoystick;

                    setDeviceOptions();

                    MbLogger.LogInfo("Auto-Calibration: PEDAL device mapped to " + lPedalJoystick.toString());
                    MbLogger.LogInfo("Auto-Calibration: LEFT joystick mapped to " + lLeftJoystick.toString());
                    MbLogger.LogInfo("Auto-Calibration: RIGHT joystick mapped to " + lRightJoystick.toString());
                    return;
                }
            }

            //Manual calibration case: auto-calibration has not been done.
            if (mStep != WFStep.CS_END)
            {
                // Only one role is awaited per step. The first joystick with any button down that
                // does not already hold another role takes this one.
                if (mStep == WFStep.CS_WAIT_BUT_JOY_RIGHT)
                {
                    foreach (MbAJoystick joystick in pContext.getJoystickManager())
                    {
                        if (joystick.isButtonDown(MbAJoystick.Button.ButtonAny)
                            && joystick != mLeftJoystick
                            && joystick != mPedalJoystick)
                        {
                            mRightJoystick = joystick;
                            // Returning to CS_END stops further presses from reassigning the role
                            // until the interface asks again.
                            mStep = WFStep.CS_END;
                            MbLogger.LogInfo("Calibration: RIGHT joystick mapped to " + joystick.toString());
                            // Confirms to the interface with the same message id that requested
                            // this step.
                            pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_RIGHT.Val()));
                            break;
                        }
                    }
                }
                else if (mStep == WFStep.CS_WAIT_BUT_JOY_LEFT)
                {
                    foreach (MbAJoystick joystick in pContext.getJoystickManager())
                    {
                        if (joystick.isButtonDown(MbAJoystick.Button.ButtonAny)
                            && joystick != mRightJoystick
                            && joystick != mPedalJoystick)
                        {
                            mLeftJoystick = joystick;
                            mStep = WFStep.CS_END;
                            MbLogger.LogInfo("Calibration: LEFT joystick mapped to " + joystick.toString());
                            pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_LEFT.Val()));
                            break;
                        }
                    }
                }
                else if (mStep == WFStep.CS_WAIT_BUT_JOY_PEDAL)
                {
                    foreach (MbAJoystick joystick in pContext.getJoystickManager())
                    {
                        if (joystick.isButtonDown(MbAJoystick.Button.ButtonAny)
                            && joystick != mRightJoystick
                            && joystick != mLeftJoystick)
                        {
                            mPedalJoystick = joystick;

                            // Applies the same pedal wrapping as the auto path, so both paths
                            // store a WFPedalBlockJoystick.
                            if (joystick as WFPedalBlockJoystick == null)
                            {
                                var wrapper = new WFPedalBlockJoystick(joystick);
                                mPedalJoystick = wrapper;
                                MbLogger.LogWarning("Calibration: Installing PEDAL modifier on " + joystick.toString() + " [" + wrapper.getAxisValueString() + "]");
                            }

                            mStep = WFStep.CS_END;
                            MbLogger.LogInfo("Calibration: PEDAL device mapped to " + joystick.toString());
                            pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_PEDAL.Val()));
                            break;
                        }
                    }
                }
            }
        }

        public void process(WFInterfaceContext pContext)
        {           
            // The else-if chain pops at most one calibration message per call, tested in the order
            // start, right, left, pedal, cancel, end; any others stay queued for later frames.
            if (pContext.getUIManager().hasMessages())
            {
                if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CALIB_START.Val()) != null)
                {
                    MbLogger.LogInfo("Starting calibration process");

                    // On non-IMMERSION platforms, starting calibration stops preProcess from
                    // auto-mapping roles from device types. reset then clears the previous
                    // mapping.
                    if (WFSimulator.Platform != WFPlatform.IMMERSION)
                    {
                        mIsAutoCalibrationEnabled = false;
                    }
                    reset();
                }
                else if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_RIGHT.Val()) != null)
                {
                    // These only set which role preProcess waits for; the assignment itself
                    // happens on a later preProcess.
                    mStep = WFStep.CS_WAIT_BUT_JOY_RIGHT;
                }
                else if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_LEFT.Val()) != null)
                {
                    mStep = WFStep.CS_WAIT_BUT_JOY_LEFT;
                }
                else if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_PEDAL.Val()) != null)
                {
                    mStep = WFStep.CS_WAIT_BUT_JOY_PEDAL;
                }
                else if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CALIB_CANCELED.Val()) != null)
                {
                    mStep = WFStep.CS_END;
                    // reset sets the step to CS_END again and clears all three roles.
                    reset();
                    MbLogger.LogWarning("Calibration canceled!");
                }
                else if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CALIB_ENDED.Val()) != null)
                {
                    mStep = WFStep.CS_END;
                    // setDeviceOptions reads the left and right joysticks, so both roles need to
                    // be set before the end message arrives.
                    setDeviceOptions();                    
                    MbLogger.LogInfo("Calibration done.");
                }
            }
        }

        /// <summary>
        /// Copies the inversion flags from WFDeviceOptions to the left and right sticks only; the
        /// pedal device is not touched.
        /// </summary>
        protected void setDeviceOptions()
        {           
            mLeftJoystick.InvertHorizontalAxis = WFDeviceOptions.LeftJoystickInvertHorizontalAxis;
            mLeftJoystick.InvertVerticalAxis = WFDeviceOptions.LeftJoystickInvertVerticalAxis;

            mRightJoystick.InvertHorizontalAxis = WFDeviceOptions.RightJoystickInvertHorizontalAxis;
            mRightJoystick.InvertVerticalAxis = WFDeviceOptions.RightJoystickInvertVerticalAxis;
        }
    }
}
