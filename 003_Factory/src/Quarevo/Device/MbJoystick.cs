/*
 * Reads a physical joystick through Unity's Input class and uses the Mapping slot to pick the
 * device. Button queries add the button index to a per-slot base KeyCode. Axis queries look up a
 * per-slot Input Manager axis name and negate the value when the matching invert flag is set.
 * While the device is inactive, every query returns false or 0 without touching Input.
 */
using UnityEngine;

namespace Quarevo.Device {
    public class MbJoystick : MbAJoystick {
        /// <summary>
        /// Indexed by (int)Mapping. Joystick1 to Joystick4 pick that device's Button0 code, and
        /// JoystickAny (index 4) picks the code that matches any joystick. Unity numbers each
        /// joystick's button KeyCodes consecutively, so base plus index selects a button; for
        /// example, Joystick2 with Button3 gives Joystick2Button3.
        /// </summary>
        private static KeyCode[] msJoystickButtonBaseToKeyCodeMap = { KeyCode.Joystick1Button0, KeyCode.Joystick2Button0, KeyCode.Joystick3Button0, KeyCode.Joystick4Button0, KeyCode.JoystickButton0 };

        /// <summary>
        /// Indexed first by (int)Mapping and then by (int)Axis, with Horizontal as 0 and Vertical
        /// as 1. Each name has to exist as an axis in the Input Manager for Input.GetAxis to read
        /// it.
        /// </summary>
        private static string[][] msJoystickToAxisNameMap = { new string[] { "Joy1H", "Joy1V" }, new string[] { "Joy2H", "Joy2V" }, new string[] { "Joy3H", "Joy3V" }, new string[] { "Joy4H", "Joy4V" }, new string[] { "Horizontal", "Vertical" } };

        public MbJoystick(Joystick pDeviceMapping, string pDeviceName) : base(pDeviceMapping, pDeviceName) {
        }

        public override bool isButtonHold(Button pButtonId) {
            if (!mIsActive) {
                return false;
            }

            if (pButtonId != Button.ButtonAny) {
                return Input.GetKey(msJoystickButtonBaseToKeyCodeMap[(int)Mapping] + (int)pButtonId);
            }
            else {
                // The loop returns true at the first held button. For the wildcard, the base code
                // and offset arithmetic is the same as for a single button.
                foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                    if ((button != Button.ButtonAny) && Input.GetKey(msJoystickButtonBaseToKeyCodeMap[(int)Mapping] + (int)button)) {
                        return true;
                    }
                }

                return false;
            }
        }

        public override bool isButtonDown(Button pButtonId) {
            if (!mIsActive) {
                return false;
            }

            if (pButtonId != Button.ButtonAny) {
                return Input.GetKeyDown(msJoystickButtonBaseToKeyCodeMap[(int)Mapping] + (int)pButtonId);
            }
            else {
                foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                    if ((button != Button.ButtonAny) && Input.GetKeyDown(msJoystickButtonBaseToKeyCodeMap[(int)Mapping] + (int)button)) {
                        return true;
                    }
                }

                return false;
            }
        }

        public override bool isButtonUp(Button pButtonId) {
            if (!mIsActive) {
                return false;
            }

            if (pButtonId != Button.ButtonAny) {
                return Input.GetKeyUp(msJoystickButtonBaseToKeyCodeMap[(int)Mapping] + (int)pButtonId);
            }
            else {
                foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                    if ((button != Button.ButtonAny) && Input.GetKeyUp(msJoystickButtonBaseToKeyCodeMap[(int)Mapping] + (int)button)) {
                        return true;
                    }
                }

                return false;
            }
        }

        public override float getAxis(Axis pAxisId) {
            if (!mIsActive) {
                return 0.0f;
            }

            float result = Input.GetAxis(msJoystickToAxisNameMap[(int)Mapping][(int)pAxisId]);

            // Example: with InvertHorizontalAxis set and a raw reading of 0.7, the result is -0.7.
            // The vertical flag has no effect on horizontal reads.
            if (((pAxisId == Axis.Horizontal) && InvertHorizontalAxis) || ((pAxisId == Axis.Vertical) && InvertVerticalAxis)) {
                return -result;
            }
            else {
                return result;
            }
        }
    }
}
