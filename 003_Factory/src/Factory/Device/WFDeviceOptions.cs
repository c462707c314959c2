/*
 * Static, process-wide device settings for the pedal and two joysticks, changeable at runtime from
 * a settings panel. The defaults depend on WFSimulator.Platform.
 */
namespace Factory.Device
{
    /// <summary>
    /// Gathering all device options into one place
    /// </summary>
    public static class WFDeviceOptions
    {
        public static readonly bool C_DEFAULT_JOYSTICK_INVERT_HORIZONTAL_AXIS = false;

        /// <summary>
        /// Evaluated on every read: true only on the IMMERSION platform.
        /// </summary>
        public static bool C_DEFAULT_JOYSTICK_INVERT_VERTICAL_AXIS
        {
            get
            {
                WFPlatform t_Platform = WFSimulator.Platform;
                switch (t_Platform)
                {
                    case WFPlatform.IMMERSION: return true;
                    default: return false;
                }
            }
        }

        // ----------------------------------------------------
        //  Options that can be configured in Settings panel
        // ----------------------------------------------------

        /// <summary>
        ///  Pedal
        /// </summary>
        public static bool PedalInvertHorizontalAxis = false;
        public static bool PedalInvertVerticalAxis = false;
        /// <summary>
        /// These initialisers run once, when the class is first used. They copy the pedal range for
        /// the platform current at that moment, and later platform changes do not update them.
        /// WFPedalBlockJoystick normalises with these fields, not with its own properties.
        /// </summary>
        public static float PedalMinAxisValue = WFPedalBlockJoystick.C_MIN_VALUE;
        public static float PedalMaxAxisValue = WFPedalBlockJoystick.C_MAX_VALUE;
        public static string PedalDefaultName = string.Empty;

        // Joystick gauche
        public static bool LeftJoystickInvertHorizontalAxis = C_DEFAULT_JOYSTICK_INVERT_HORIZONTAL_AXIS;
        /// <summary>
        /// Also copied once from the platform-dependent property, so it can differ from a later
        /// read of C_DEFAULT_JOYSTICK_INVERT_VERTICAL_AXIS.
        /// </summary>
        public static bool LeftJoystickInvertVerticalAxis = C_DEFAULT_JOYSTICK_INVERT_VERTICAL_AXIS;
        public static string LeftJoystickDefaultName = string.Empty;
        public static float LeftJoystickDeadZone = 0f;

        // Joystick droit
        public static bool RightJoystickInvertHorizontalAxis = C_DEFAULT_JOYSTICK_INVERT_HORIZONTAL_AXIS;
        public static bool RightJoystickInvertVerticalAxis = C_DEFAULT_JOYSTICK_INVERT_VERTICAL_AXIS;
        public static string RightJoystickDefaultName = string.Empty;
        public static float RightJoystickDeadZone = 0f;
    }
}
