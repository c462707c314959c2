/*
 * Emulates a joystick from keyboard keys behind the MbAJoystick interface. The caller supplies a
 * key table laid out by ConfArrayIndex, with four full-direction keys, then four half-direction
 * keys, then ten button keys, and a selector KeyCode that getSelector reports. Button queries read
 * the table entries that follow the eight direction keys, and axis queries turn held direction
 * keys into -1, -0.5, 0.5 or 1. While the emulator is inactive, every query returns false or 0.
 */
using UnityEngine;

namespace Quarevo.Device {
    public class MbJoystickEmulator : MbAJoystick {
        /// <summary>
        /// These are ready-made tables. In both, the entries for Button5 to Button9 repeat the keys
        /// of Button0 to Button4, so one key reports two buttons; for example, F1 in C_KEY_CONF1
        /// reads as both Button0 and Button5.
        /// </summary>
        public static KeyCode[] C_KEY_CONF1 = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Z, KeyCode.S, KeyCode.Q, KeyCode.D, KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5, KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5 };

        public static KeyCode[] C_KEY_CONF2 = { KeyCode.I, KeyCode.K, KeyCode.J, KeyCode.L, KeyCode.T, KeyCode.G, KeyCode.F, KeyCode.H, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9 };

        /// <summary>
        /// Positions in the key table. Button n sits at CAI_BUTTON_0 + n, which is index 8 + n, so
        /// a table needs all eighteen entries for Button9 to resolve.
        /// </summary>
        private enum ConfArrayIndex {
            CAI_UP,
            CAI_DOWN,
            CAI_LEFT,
            CAI_RIGHT,
            CAI_HALF_UP,
            CAI_HALF_DOWN,
            CAI_HALF_LEFT,
            CAI_HALF_RIGHT,
            CAI_BUTTON_0,
            CAI_BUTTON_1,
            CAI_BUTTON_2,
            CAI_BUTTON_3,
            CAI_BUTTON_4,
            CAI_BUTTON_5,
            CAI_BUTTON_6,
            CAI_BUTTON_7,
            CAI_BUTTON_8,
            CAI_BUTTON_9
        };

        /// <summary>
        /// The array is kept by reference, so later changes to the passed array, including the
        /// shared C_KEY_CONF arrays, change this emulator's keys.
        /// </summary>
        protected KeyCode[] mKeyConf;

        /// <summary>
        /// Returned by getSelector and shown by toString. This class makes no other use of it.
        /// </summary>
        protected KeyCode mSelector;

        public MbJoystickEmulator(Joystick pDeviceMapping, string pDeviceName, KeyCode[] pKeyConf, KeyCode pSelector) : base(pDeviceMapping, pDeviceName) {
            mKeyConf = pKeyConf;
            mSelector = pSelector;
        }

        public override bool isEmulated() {
            return true;
        }

        public override KeyCode getSelector() {
            return mSelector;
        }

        public override bool isButtonHold(Button pButtonId) {
            if (!mIsActive) {
                return false;
            }

            if (pButtonId != Button.ButtonAny) {
                // Example: Button2 reads index 10, which is F3 in C_KEY_CONF1 and Keypad7 in
                // C_KEY_CONF2.
                return Input.GetKey(mKeyConf[(int)pButtonId + (int)ConfArrayIndex.CAI_BUTTON_0]);
            }
            else {
                foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                    if ((button != Button.ButtonAny) && Input.GetKey(mKeyConf[(int)button + (int)ConfArrayIndex.CAI_BUTTON_0])) {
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
                return Input.GetKeyDown(mKeyConf[(int)pButtonId + (int)ConfArrayIndex.CAI_BUTTON_0]);
            }
            else {
                foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                    if ((button != Button.ButtonAny) && Input.GetKeyDown(mKeyConf[(int)button + (int)ConfArrayIndex.CAI_BUTTON_0])) {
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
                return Input.GetKeyUp(mKeyConf[(int)pButtonId + (int)ConfArrayIndex.CAI_BUTTON_0]);
            }
            else {
                foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                    if ((button != Button.ButtonAny) && Input.GetKeyUp(mKeyConf[(int)button + (int)ConfArrayIndex.CAI_BUTTON_0])) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the first held key in a fixed priority: full left, then half left, then full
        /// right, then half right. Holding left and right together therefore gives -1, and up
        /// likewise wins over down. The invert flags are not applied. With no direction key held,
        /// the result is 0.
        /// </summary>
        public override float getAxis(Axis pAxisId) {
            if (!mIsActive) {
                return 0.0f;
            }

            if (pAxisId == Axis.Horizontal) {
                if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_LEFT])) {
                    return -1.0f;
                }
                else if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_HALF_LEFT])) {
                    return -0.5f;
                }
                else if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_RIGHT])) {
                    return 1.0f;
                }
                else if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_HALF_RIGHT])) {
                    return 0.5f;
                }
            }
            else if (pAxisId == Axis.Vertical) {
                if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_UP])) {
                    return 1.0f;
                }
                else if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_HALF_UP])) {
                    return 0.5f;
                }
                else if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_DOWN])) {
                    return -1.0f;
                }
                else if (Input.GetKey(mKeyConf[(int)ConfArrayIndex.CAI_HALF_DOWN])) {
                    return -0.5f;
                }
            }

            return 0.0f;
        }
    }
}
