/*
 * Enumerates Unity's joysticks, wraps each one as an MbAJoystick, and also acts itself as the
 * JoystickAny device, whose button and axis queries combine the base reading with every emulated
 * device. initialize builds the device lists, registers one wrapper per name from
 * Input.GetJoystickNames, and swaps in a pedal block wrapper when the name or platform rule
 * matches; register adds further devices later through the same path. Devices with a selector key
 * form an exclusive group: the first registered starts active, and preUpdate, called each frame,
 * toggles the selection when a selector key is pressed and deactivates the rest. Left, right and
 * pedal devices are recognised by a configured name first, then by per-platform lists of built-in
 * names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarevo.Device;
using Factory.Device; 
using Factory;

namespace Quarevo.Device
{

    public class MbJoystickManager : MbJoystick, IEnumerable
    {
        /// <summary>
        /// Every registered device, in registration order; searched by the getBy lookups and
        /// counted by getQuantity.
        /// </summary>
        private List<MbAJoystick> mDevices;
        /// <summary>
        /// Subset reporting isEmulated; these are the devices merged into this manager's own button
        /// and axis answers.
        /// </summary>
        private List<MbAJoystick> mCachedEmulDevices;
        /// <summary>
        /// Devices with a selector key; only the one held in mLastSelectEmulDevice is kept active.
        /// </summary>
        private List<MbAJoystick> mCachedSelectEmulDevices;

        /// <summary>
        /// Currently selected member of the selector group, or null after the user deselects it.
        /// </summary>
        private MbAJoystick mLastSelectEmulDevice;

        /// <summary>
        /// Built-in device names tried after the user-configured name, picked per platform by the
        /// properties below.
        /// </summary>
        protected static readonly string[] C_LEFT_DEVICE_NAMES_ERM = new string[] { "BU0836X Interface 1", "BU0836A 1", "BU0836A Interface 1" };
        protected static readonly string[] C_RIGHT_DEVICE_NAMES_ERM = new string[] { "BU0836X Interface 2", "BU0836A 2", "BU0836A Interface 2" };
        public static readonly string[] C_DEFAULT_PEDAL_BLOCK_DEVICE_NAMES_ERM = new string[] { "BU0836X Interface 3", "BU0836A 3", "BU0836A Interface 3" };
        public static readonly string[] C_DEFAULT_PEDAL_BLOCK_DEVICE_NAMES_IMMERSION = new string[] { "Joystick MCB-377" };

        protected static readonly string[] C_LEFT_DEVICE_NAMES_TORVELIN = new string[] { "Torvelin controller card G" };
        protected static readonly string[] C_RIGHT_DEVICE_NAMES_TORVELIN = new string[] { "Torvelin controller card D" };
        /// <summary>
        /// Button index on the left or right device that reports the pedal block on the platform
        /// where the pedal block is bridged.
        /// </summary>
        protected static readonly int C_PEDAL_BLOCK_BUTTON_BRIDGE = 19;
        /// <summary>
        /// Button 0 key code per mapping index, so an entry plus a button number gives that
        /// button's KeyCode; the last entry is the joystick-agnostic JoystickButton0.
        /// </summary>
        private static KeyCode[] msJoystickButtonBaseToKeyCodeMap = new KeyCode[] { KeyCode.Joystick1Button0,
                                                                                    KeyCode.Joystick2Button0,
                                                                                    KeyCode.Joystick3Button0,
                                                                                    KeyCode.Joystick4Button0,
                                                                                    KeyCode.JoystickButton0 };

        // could be a configuration
        protected static string[] C_LEFT_DEVICE_NAMES
        {
            // Returns null for platforms with no built-in list, so only the user-configured name
            // can match there.
            get
            {
                switch (WFSimulator.Platform)
                {
                    case WFPlatform.ERM: return C_LEFT_DEVICE_NAMES_ERM;
                    case WFPlatform.ACREOS: return C_LEFT_DEVICE_NAMES_TORVELIN;
                    default: return null;
                }
            }
        }

        // could be a configuration
        protected static string[] C_RIGHT_DEVICE_NAMES
        {
            get
            {
                switch (WFSimulator.Platform)
                {
                    case WFPlatform.ERM: return C_RIGHT_DEVICE_NAMES_ERM;
                    case WFPlatform.ACREOS: return C_RIGHT_DEVICE_NAMES_TORVELIN;
                    default: return null;
                }
            }
        }

        // could be a configuration
        protected static string[] C_DEFAULT_PEDAL_BLOCK_DEVICE_NAMES
        {
            get
            {
                switch (WFSimulator.Platform)
                {
                    case WFPlatform.ERM: return C_DEFAULT_PEDAL_BLOCK_DEVICE_NAMES_ERM;
                    case WFPlatform.IMMERSION: return C_DEFAULT_PEDAL_BLOCK_DEVICE_NAMES_IMMERSION;
                    default: return null;
                }
            }
        }

        public static bool isPedalBlockDevice(MbAJoystick pJoystick)
        {
            switch (WFSimulator.Platform)
            {
                // Example: a mapping whose index picks Joystick2Button0 gives Joystick2Button0 +
                // 19 = Joystick2Button19, since Unity numbers a joystick's button codes
                // consecutively. The result depends on that button being held at the moment of the
                // call.
                case WFPlatform.ACREOS:
                    // the pedal block is bridged through a button of the left or right device
                    return (isLeftDevice(pJoystick) || isRightDevice(pJoystick))
                            && Input.GetKey((KeyCode)((int)msJoystickButtonBaseToKeyCodeMap[(int)pJoystick.Mapping] + C_PEDAL_BLOCK_BUTTON_BRIDGE));

                default:
                    // Other platforms identify the pedal block by device name only.
                    return isExpectedDevice(pJoystick, WFDeviceOptions.PedalDefaultName, C_DEFAULT_PEDAL_BLOCK_DEVICE_NAMES);
            }
        }

        public static bool isLeftDevice(MbAJoystick pJoystick)
        {
            return isExpectedDevice(pJoystick, WFDeviceOptions.LeftJoystickDefaultName, C_LEFT_DEVICE_NAMES);
        }

        public static bool isRightDevice(MbAJoystick pJoystick)
        {
            return isExpectedDevice(pJoystick, WFDeviceOptions.RightJoystickDefaultName, C_RIGHT_DEVICE_NAMES);
        }

        /// <summary>
        /// Uses exact, case-sensitive name comparison: a non-empty configured name is tried first,
        /// then the built-in list, and a null list gives no fallback.
        /// </summary>
        protected static bool isExpectedDevice(MbAJoystick pJoystick, string pExpectedname, string[] pCandidateNames)
        {
            // user has name set
            if (pExpectedname != null && pExpectedname.Length > 0 && pJoystick.Name == pExpectedname)
            {
                return true;
            }

            if (pCandidateNames == null)
            {
                return false;
            }

            // fallback mechanism to test known pre-installed OEM names
            for (int lIndex = 0; lIndex < pCandidateNames.Length; ++lIndex)
            {
                if (pJoystick.Name == pCandidateNames[lIndex])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ref lets the caller's variable be replaced by the pedal block wrapper, which is built
        /// around the original device; other devices are left as they are.
        /// </summary>
        private void onInitialize(ref MbAJoystick pJoystick)
        {
            if (isPedalBlockDevice(pJoystick))
            {
                WFPedalBlockJoystick lDevice = new WFPedalBlockJoystick(pJoystick);
                pJoystick = lDevice;
                Logger.MbLogger.LogInfo("JoystickManager: PEDAL device found " + pJoystick.toString() + " [" + lDevice.getAxisValueString() + "]");
            }
        }

        /// <summary>
        /// Registered under the JoystickAny mapping and the name JoyAny, which the getBy lookups
        /// fall back to. The device lists are created only by initialize, so it must run before
        /// register, preUpdate or any query.
        /// </summary>
        public MbJoystickManager()
            : base(MbAJoystick.Joystick.JoystickAny, "JoyAny")
        {
            // Utility class Virtual joystick that jumps from joystick to joystick
            mLastSelectEmulDevice = null;
        }

        public void initialize()
        {
            // Fresh lists, so calling initialize again discards earlier registrations, including
            // those made through register.
            mDevices = new List<MbAJoystick>();
            mCachedEmulDevices = new List<MbAJoystick>();
            mCachedSelectEmulDevices = new List<MbAJoystick>();

            string[] lJoystickNames = Input.GetJoystickNames();

            // MbJoystick wrapper around Unity joystick by Index
            for (int ii = 0; ii < lJoystickNames.Length; ++ii)
            {
                // Unity's index ii maps to Joystick1 + ii, so the second name returned becomes the
                // Joystick2 mapping.
                MbAJoystick lDev = new MbJoystick((MbAJoystick.Joystick)(MbAJoystick.Joystick.Joystick1 + ii), lJoystickNames[ii]);

                // creates a Factory.Device.WFPedalBlockJoystick if matching
                onInitialize(ref lDev);
                @add(lDev);

                Logger.MbLogger.LogInfo("JoystickManager: Auto-registering device " + lDev.toString());
            }
        }

        private void @add(MbAJoystick pJoystick)
        {
            mDevices.Add(pJoystick);
            // Emulated devices are cached separately because the overrides below query only them
            // in addition to the base reading.
            if (pJoystick.isEmulated())
            {
                mCachedEmulDevices.Add(pJoystick);
            }

            // Selector devices start inactive; only the first one registered becomes active and
            // selected, and later ones stay inactive until their key is pressed.
            if (pJoystick.getSelector() != KeyCode.None)
            {
                mCachedSelectEmulDevices.Add(pJoystick);
                pJoystick.setActive(false);
                if (mCachedSelectEmulDevices.Count == 1)
                {
                    mLastSelectEmulDevice = pJoystick;
                    mLastSelectEmulDevice.setActive(true);
                }
                else
                {
                    pJoystick.setActive(false);
                }
            }
        }

        public void register(MbAJoystick pJoystick)
        {
            @add(pJoystick);

            Logger.MbLogger.LogInfo("JoystickManager: Registering device " + pJoystick.toString());
        }

        /// <summary>
        /// Must run once per frame before input is read, because GetKeyDown is true only in the
        /// frame the key went down; the breaks allow at most one selection change per frame.
        /// </summary>
        public void preUpdate()
        {
            foreach (MbAJoystick lDev in mCachedSelectEmulDevices)
            {
                if (Input.GetKeyDown(lDev.getSelector()))
                {
                    // Pressing the selected device's own key deselects it and leaves no group
                    // member active; pressing another member's key selects that one instead.
                    if (mLastSelectEmulDevice == lDev)
                    {
                        mLastSelectEmulDevice = null;
                        lDev.setActive(false);
                        Logger.MbLogger.LogInfo("JoystickManager: UnSelecting device " + lDev.toString());
                        break;
                    }
                    else
                    {
                        mLastSelectEmulDevice = lDev;
                        lDev.setActive(true);
                        Logger.MbLogger.LogInfo("JoystickManager: Selecting device " + lDev.toString());
                        break;
                    }
                }
            }

            // Because lDev.isActive cannot be read.
            // lDev.isActive is set active only necessary in this function
            foreach (MbAJoystick lDev in mCachedSelectEmulDevices)
            {
                // Enforces exclusivity after a change: every group member other than the selection
                // is deactivated, which is all of them when the selection is null.
                if (mLastSelectEmulDevice != lDev)
                {
                    lDev.setActive(false);
                }
            }
        }

        public int getQuantity()
        {
            // Counts registered devices only, not the manager itself.
            return mDevices.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return mDevices.GetEnumerator();
        }

        public MbAJoystick getByName(string pName)
        {
            // Registered devices are checked before the manager, so a device also named JoyAny
            // would be returned instead of it; null is returned when nothing matches.
            foreach (MbAJoystick lDev in mDevices)
            {
                if (lDev.Name == pName)
                {
                    return lDev;
                }
            }
            if (Name == pName)
            {
                return this;
            }
            return null;
        }

        public MbAJoystick getByMapping(MbAJoystick.Joystick pMapping)
        {
            foreach (MbAJoystick lDev in mDevices)
            {
                if (lDev.Mapping == pMapping)
                {
                    return lDev;
                }
            }
            if (Mapping == pMapping)
            {
                return this;
            }
            return null;
        }

        public MbAJoystick getByUId(string pUId)
        {
            foreach (MbAJoystick lDev in mDevices)
            {
                if (lDev.UId == pUId)
                {
                    return lDev;
                }
            }
            if (UId == pUId)
            {
                return this;
            }
            return null;
        }

        //-------------------- inherited from MbAJoystick ------------------------//

        public override bool isButtonHold(MbAJoystick.Button pButtonId)
        {
            // True if the base reading or any emulated device reports the button; registered
            // devices that are not emulated are not consulted here.
            if (base.isButtonHold(pButtonId))
            {
                return true;
            }
            foreach (MbAJoystick lDev in mCachedEmulDevices)
            {
                if (lDev.isButtonHold(pButtonId))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool isButtonDown(MbAJoystick.Button pButtonId)
        {
            if (base.isButtonDown(pButtonId))
            {
                return true;
            }
            foreach (MbAJoystick lDev in mCachedEmulDevices)
            {
                if (lDev.isButtonDown(pButtonId))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool isButtonUp(MbAJoystick.Button pButtonId)
        {
            if (base.isButtonUp(pButtonId))
            {
                return true;
            }
            foreach (MbAJoystick lDev in mCachedEmulDevices)
            {
                if (lDev.isButtonUp(pButtonId))
                {
                    return true;
                }
            }
            return false;
        }

        public override MbAJoystick.Button[] getButtonsHold()
        {
            // Concatenates the base buttons with each emulated device's buttons, in cache order,
            // so a button held on two sources appears twice; a new array is built only when a
            // device adds something.
            MbAJoystick.Button[] lEmulButtons = base.getButtonsHold();
            foreach (MbAJoystick lDev in mCachedEmulDevices)
            {
                MbAJoystick.Button[] lButtons = lDev.getButtonsHold();
                if (lButtons.Length > 0)
                {
                    List<MbAJoystick.Button> lBHList = new List<MbAJoystick.Button>();
                    lBHList.AddRange(lEmulButtons);
                    lBHList.AddRange(lButtons);
                    lEmulButtons = lBHList.ToArray();
                }
            }
            return lEmulButtons;
        }

        public override MbAJoystick.Button[] getButtonsDown()
        {
            MbAJoystick.Button[] lEmulButtons = base.getButtonsDown();
            foreach (MbAJoystick lDev in mCachedEmulDevices)
            {
                MbAJoystick.Button[] lButtons = lDev.getButtonsDown();
                if (lButtons.Length > 0)
                {
                    List<MbAJoystick.Button> lBHList = new List<MbAJoystick.Button>();
                    lBHList.AddRange(lEmulButtons);
                    lBHList.AddRange(lButtons);
                    lEmulButtons = lBHList.ToArray();
                }
            }
            return lEmulButtons;
        }

        public override MbAJoystick.Button[] getButtonsUp()
        {
            MbAJoystick.Button[] lEmulButtons = base.getButtonsUp();
            foreach (MbAJoystick lDev in mCachedEmulDevices)
            {
                MbAJoystick.Button[] lButtons = lDev.getButtonsUp();
                if (lButtons.Length > 0)
                {
                    List<MbAJoystick.Button> lBHList = new List<MbAJoystick.Button>();
                    lBHList.AddRange(lEmulButtons);
                    lBHList.AddRange(lButtons);
                    lEmulButtons = lBHList.ToArray();
                }
            }
            return lEmulButtons;
        }

        public override float getAxis(MbAJoystick.Axis pAxisId)
        {
            // The value with the largest magnitude wins regardless of sign, and ties keep the
            // earlier one. Example: base 0.2 and an emulated -0.5 give -0.5.
            float lResult = base.getAxis(pAxisId);
            foreach (MbAJoystick lDev in mCachedEmulDevices)
            {
                float lTemp = lDev.getAxis(pAxisId);
                if (Mathf.Abs(lTemp) > Mathf.Abs(lResult))
                {
                    lResult = lTemp;
                }
            }
            return lResult;
        }
    }
}
