/*
 * Adapter that presents a pedal as a joystick whose axes run from 0 to 1. Active state and buttons
 * are passed to the wrapped joystick. Axes are read straight from Unity Input using a name chosen
 * by Mapping and axis. Each value is sign-flipped for the platform and for user options, then
 * scaled between WFDeviceOptions.PedalMinAxisValue and PedalMaxAxisValue and clamped.
 */
using Quarevo.Device;
using UnityEngine;

namespace Factory.Device
{
    /// <summary>
    /// Adapter to the pedal in so that he is returning a relative value in regards to the minimum and maximum
    /// </summary>
    public class WFPedalBlockJoystick : MbAJoystick
    {
        /// <summary>
        /// The platform's lower raw pedal value. It only seeds WFDeviceOptions.PedalMinAxisValue,
        /// which NormalizeValue actually uses.
        /// </summary>
        public static float C_MIN_VALUE
        {
            get
            {
                WFPlatform t_Platform = WFSimulator.Platform;
                switch (t_Platform)
                {
                    case WFPlatform.IMMERSION: return -0.63f;
                    default: return -0.65f;
                }
            }
        }

        /// <summary>
        /// The platform's upper raw pedal value, seeding WFDeviceOptions.PedalMaxAxisValue.
        /// </summary>
        public static float C_MAX_VALUE
        {
            get
            {
                WFPlatform t_Platform = WFSimulator.Platform;
                switch (t_Platform)
                {
                    case WFPlatform.IMMERSION: return 0.25f;
                    default: return 0.15f;
                }
            }
        }


        /// <summary>
        /// Mapping, name and id are copied into the base class, so Mapping here picks the row of
        /// the axis-name table.
        /// </summary>
        public WFPedalBlockJoystick(MbAJoystick pJoystick) : base(pJoystick.Mapping, pJoystick.Name, pJoystick.UId)
        {
            mReference = pJoystick;
        }

        // MbAbstractJoystick
        public override bool isActive()
        {
            return mReference.isActive();
        }

        public override void setActive(bool pIsActive)
        {
            mReference.setActive(pIsActive);
        }

        public override bool isButtonHold(MbAJoystick.Button pButtonId)
        {
            return mReference.isButtonHold(pButtonId);
        }

        public override bool isButtonDown(MbAJoystick.Button pButtonId)
        {
            return mReference.isButtonDown(pButtonId);
        }

        public override bool isButtonUp(MbAJoystick.Button pButtonId)
        {
            return mReference.isButtonUp(pButtonId);
        }

        public override float getAxis(MbAJoystick.Axis pAxisId)
        {
            // An inactive pedal reads 0, the same value a fully released pedal gives after
            // clamping.
            if (!isActive())
                return 0f;
            else
            {
                // Getting axis
                return NormalizeValue(getRealAxis(pAxisId));
            }
        }

        /// <summary>
        /// Get the axis from vulcan
        /// </summary>
        /// <param name="pAxisId"></param>
        /// <returns></returns>
        protected float getRealAxis(MbAJoystick.Axis pAxisId)
        {
            // (int)Mapping selects the row of msJoystickToAxisNameMap and (int)pAxisId the column.
            // A value outside the table throws IndexOutOfRangeException before Input is queried.
            float res = Input.GetAxis(msJoystickToAxisNameMap[(int)Mapping][(int)(pAxisId)]);
            switch (WFSimulator.Platform)
            {
                // On IMMERSION, version B flips only the horizontal axis and every other version
                // flips both axes. ACREOS and ERM flip only vertical, and other platforms keep the
                // raw sign.
                case WFPlatform.IMMERSION:
                    if (WFSimulator.PlatformVersion == WFPlatformVersion.B)
                    {
                        if (pAxisId == Axis.Horizontal)
                        {
                            res = -res;
                        }
                    }
                    else
                    {
                        res = -res;
                    }
                    break;
                case WFPlatform.ACREOS:
                    if (pAxisId == Axis.Vertical)
                        res = -res;
                    break;
                case WFPlatform.ERM:
                    if (pAxisId == Axis.Vertical) // Inversion horizontale et verticale du pedalier dues au mauvais assemblage des composants du chssis.
                        res = -res;
                    break;
            }

            // User inversion is applied after the platform flip, so an option set on an axis the
            // platform already flips brings back the raw sign.
            if (((WFDeviceOptions.PedalInvertHorizontalAxis) && (pAxisId == Axis.Horizontal))
                || ((WFDeviceOptions.PedalInvertVerticalAxis) && (pAxisId == Axis.Vertical)))
            {
                res = -res;
            }

            return res;
        }

        // DEBUG
        public string getAxisValueString()
        {
            // Reads Input twice per axis (here and inside NormalizeValue's caller chain is not
            // used). The text pairs raw signed values with their normalised 0..1 results.
            float t_RealHorizontal = getRealAxis(Axis.Horizontal);
            float t_RealVertical = getRealAxis(Axis.Vertical);
            return "(" + t_RealHorizontal + "/" + t_RealVertical + ")=>(" + NormalizeValue(t_RealHorizontal) + "/" + NormalizeValue(t_RealVertical) + ")";
        }

        /// <summary>
        /// Gets the relative value of the pedal which is in the already know range
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        protected static float NormalizeValue(float pValue)
        {
            // Example with min -0.65 and max 0.15: a raw -0.25 becomes 0.40 / 0.80 = 0.5. A raw
            // 0.3 gives 1.1875 and clamps to 1, and a raw -0.7 gives a negative value and clamps
            // to 0.
            pValue -= WFDeviceOptions.PedalMinAxisValue;
            pValue /= (WFDeviceOptions.PedalMaxAxisValue - WFDeviceOptions.PedalMinAxisValue);

            if (pValue > 1f)
            {
                pValue = 1f;
            }
            else if (pValue < 0f)
            {
                pValue = 0f;
            }

            return pValue;
        }

        //et la map pour y acder via la JoystickId :
        private static string[][] msJoystickToAxisNameMap = new string[][] {
                                    new string[] {"Joy1H","Joy1V"},	// JOYSTICK_GAUCHE=0
                                    new string[] {"Joy2H","Joy2V"}, // JOYSTICK_DROIT=1
                                    new string[] {"Joy3H","Joy3V"}, // PEDALIER=2
                                    new string[] {"Joy4H","Joy4V"}, // VOLANT=3
                                    new string[] {"Horizontal","Vertical"}}; //    NIGHT_VISION_4_PRO=4

        // reference
        private MbAJoystick mReference;
    }
}
