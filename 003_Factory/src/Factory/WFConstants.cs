/*
 * Project-wide constants for configuration paths, resource folders, unit conversions, tolerances,
 * layers, colours and unit strings. It also provides helpers for cart speed limits, speed-unit
 * labels, joystick emulation and the orientation tolerance check. Static fields initialize in
 * textual order, so derived constants must stay below the fields they read.
 */
using Quarevo;
using Quarevo.Configuration;
using Quarevo.Device;
using System;
using UnityEngine;

namespace Factory
{

    /// <summary>
    /// Access to all project constants.
    /// </summary>
    public static class WFConstants
    {

        /// <summary>
        /// Delay in milliseconds, stored as a long.
        /// </summary>
        public static readonly long C_DB_CONNECTION_RETRY_DELAY_MS = 2000;

        /// <summary>
        /// Simulator configuration file path.
        /// </summary>
        public static readonly String C_SIMU_CONFIG_FILE = "Config/configSimu.ini";

        /// <summary>
        /// Gui configuration file path.
        /// </summary>
        public static readonly String C_GUI_CONFIG_FILE = "Config/configGui.ini";

        /// <summary>
        /// Common configuration file path.
        /// </summary>
        public static readonly String C_COMMON_CONFIG_FILE = "Config/configCommon.ini";

        /// <summary>
        /// Simulator logs file base name.
        /// </summary>
        public static readonly String C_SIMU_LOG_BASENAME = "Simu";
        /// <summary>
        /// Gui logs file base name.
        /// </summary>
        public static readonly String C_GUI_LOG_BASENAME = "Gui";

        /// <summary>
        /// Key for udp dateTime format.
        /// </summary>
        public static readonly String C_DATE_TIME_FORMAT_KEY = "dateTimeFormat";

        /// <summary>
        /// Simulator GUI default x position in window coordinate system.
        /// </summary>
        public static readonly int C_GUI_DEFAULT_WND_POS_X = 0;

        /// <summary>
        /// Simulator default x screen position in window coordinate system.
        /// </summary>
        public static readonly int C_SIMU_DEFAULT_WND_POS_X = 2048;

        /// <summary>
        /// Round level for all float values (ex : 2 gives 1.23).
        /// </summary>
        public static readonly int C_FLOAT_ROUND_LEVEL = 1;

        /// <summary>
        /// Opengl is in Unity units.
        /// </summary>
        public static readonly float C_UNITY_TO_CM = 100;
        /// <summary>
        /// One Unity unit equals 1000 mm.
        /// </summary>
        public static readonly float C_UNITY_TO_MM = 1000;
        /// <summary>
        /// 1 / 100 = 0.01 units per cm. It reads C_UNITY_TO_CM, which must be declared above it;
        /// otherwise the field would read 0 during static initialization and the result would be
        /// infinity.
        /// </summary>
        public static readonly float C_CM_TO_UNITY = 1/ C_UNITY_TO_CM;
        /// <summary>
        /// 0.1 / 100 = 0.001 units per mm, the inverse of C_UNITY_TO_MM, derived from the cm
        /// constant.
        /// </summary>
        public static readonly float C_MM_TO_UNITY = 0.1f/ C_UNITY_TO_CM;

        /// <summary>
        /// Delay before closing application if CloseSimulation command where received.
        /// Value is in milliseconds. -1 to disable.
        /// </summary>
        public static readonly int C_SHUTDOWN_MS_DELAY = 10000;

        public static readonly String C_DEF_SEPARATOR = "_";

        // Max element allowed in Web and DB
        public static readonly int C_MAX_ELEMENTS_COUNT = 10;

        // Max exercise duration in second
        public static readonly int C_MAX_EXERCISE_DURATION_SECONDS = 1200;

        // Contrat
        public static readonly int C_LICENSE_ALMOST_EXPIRED_DAYS = 60;

        // Figura tags
        public static readonly String C_LAYOUT_TAG = "%LAYOUT%";
        public static readonly String C_CUT_TYPE_TAG = "%CUTTYPE%";

        // Analyzers configs
        public static readonly String C_ANALYZERS_CONF = "Analyzers";

        // Tolerances
        public static readonly float C_GLOBAL_ROTATION_TOLERANCE = 4.0f;
        /// <summary>
        /// At 1000 mm per unit, 0.001 units is 1 mm.
        /// </summary>
        public static readonly float C_GLOBAL_POSITION_TOLERANCE = 0.001f;
        public static readonly float C_ANIM_EPSILON = 0.0001f;
        /// <summary>
        /// Rounding to 4 decimals matches C_ANIM_EPSILON of 0.0001.
        /// </summary>
        public static readonly int C_ANIM_ROUND = 4;

        // GameObjects tools
        public static readonly String C_RESOURCES_BILLON_FOLDER = MbConstants.C_RES_MODELS_FOLDER+"Billon/";
        /// <summary>
        /// All these model paths are relative to MbConstants.C_RES_MODELS_FOLDER.
        /// </summary>
        public static readonly String C_RESOURCES_GUIDES_FOLDER = MbConstants.C_RES_MODELS_FOLDER+"Guides/";
        public static readonly String C_CABIN_PREFAB = MbConstants.C_RES_MODELS_FOLDER+"Cabin/cabin";
        public static readonly String C_CABIN_TABLET_PREFAB = MbConstants.C_RES_MODELS_FOLDER+"Cabin/tablet";
        public static readonly String C_CABIN_SCREEN_PREFAB = MbConstants.C_RES_MODELS_FOLDER+"Cabin/Screens/screens";
        public static readonly String C_CANTER_ELT_FOLDER = MbConstants.C_RES_MODELS_FOLDER+"Canter/Data/Conveyors/";

        // Billons textures
        public static readonly String C_BILLONS_TEXTURE_FOLDER = "Graphics/Models/Billon/";
        /// <summary>
        /// The three dimensions below are used together with the folder above and the .BIN
        /// extension.
        /// </summary>
        public static readonly int C_BILLONS_TEXTURE_WIDTH = 512;
        public static readonly int C_BILLONS_TEXTURE_HEIGHT = 512;
        public static readonly int C_BILLONS_TEXTURE_DEPTH = 64;
        public static readonly String C_BILLONS_TEXTURE_BIN_EXT = ".BIN";

        //------------------------------------------------------------------------------------
        // LAYER
        //------------------------------------------------------------------------------------

        public static readonly int C_LAYER_SCRAPS            = LayerMask.NameToLayer("scraps");
        /// <summary>
        /// LayerMask.NameToLayer returns -1 when the layer name is not defined in the project.
        /// These are evaluated once, when the class is first used.
        /// </summary>
        public static readonly int C_LAYER_EVACUATION_CONVEYOR = LayerMask.NameToLayer("evacuation_conveyor");
        public static readonly int C_LAYER_HUD               = LayerMask.NameToLayer("HUD");
        public static readonly int C_LAYER_LASER             = LayerMask.NameToLayer("Laser");
        public static readonly int C_LAYER_ENVIRONMENT       = LayerMask.NameToLayer("Environment");

        // HUD
        public static readonly String C_ROOT_HUD_NAME = "RootHUD";
        public static readonly String C_ROOT_HUD_GUIDE_NAME = "RootHUDGuide";
        public static readonly String C_ROOT_HUD_GUIDE_FREE_PLACEMENT_NAME = "RootHUDGuideFree";


        // TEXT
        public static readonly String C_DEFAULT_TEXT_FONT = "Arial.ttf";
        /// <summary>
        /// Color32 converts implicitly to Color with channels scaled to 0..1. For example, 180
        /// becomes about 0.706.
        /// </summary>
        public static readonly Color C_DEFAULT_RED = new Color32(180, 59, 58, 255);
        public static readonly Color C_DEFAULT_GREEN = new Color32(168, 189, 82, 255);
        public static readonly Color C_DEFAULT_GRAY = new Color32(174, 174, 174, 255);

        public static readonly String C_UI_JS_ID_FILE = "Graphics/GUI/Pages/js/messagesID.js_";


        // SI units
        public static readonly String C_SI_SECOND = "s";
        /// <summary>
        /// GetSpeedUnitSIString returns these unit labels.
        /// </summary>
        public static readonly String C_SI_CM_PER_S = "cm/s";
        public static readonly String C_SI_M_PER_MIN = "m/min";
        public static readonly String C_SI_MM = "mm";
        public static readonly String C_SI_PERCENT = "%";
        public static readonly String C_SI_PRODUCTS_PER_M = "ppm";



        // number of screens on station
        public enum ScreenStationPosition
        {
            // default settings from xls
            LEFT,               // slave1
            RIGHT               // slave2
        }

        /// <summary>
        /// GetMaxCartSpeed and GetSpeedUnitSIString both branch on this enum.
        /// </summary>
        public enum SpeedUnit
        {
            CM_S,
            M_MIN,
        }

        /// <summary>
        /// Built once from the assets directory at static initialization.
        /// </summary>
        public static readonly String C_STATION_CONFIG_FILE_PATH = MbUtilities.GetAssetsDirectory() + @"/Config/ERM_PLATFORM/";
        public static readonly String C_STATION_CONFIG_FILE_EXT = ".json";

        /// <summary>
        /// The two limits describe the same speed: 100 cm/s is 1 m/s, which is 60 m/min.
        /// </summary>
        public static double GetMaxCartSpeed(SpeedUnit pSpeedUnit)
        {
            if (pSpeedUnit == SpeedUnit.CM_S)
            {
                return 100;
            }
            else if (pSpeedUnit == SpeedUnit.M_MIN)
            {
                return 60;
            }
            else
            {
                // Any other unit is logged and falls back to the cm/s value.
                Quarevo.Logger.MbLogger.LogError("get max cart speed not defined for the given speed unitt " + pSpeedUnit);
                return 100;
            }
        }

        public static String GetSpeedUnitSIString(SpeedUnit pSpeedUnit)
        {
            if (pSpeedUnit == SpeedUnit.CM_S)
            {
                return C_SI_CM_PER_S;
            }
            else if (pSpeedUnit == SpeedUnit.M_MIN)
            {
                return C_SI_M_PER_MIN;
            }
            else
            {
                // As in GetMaxCartSpeed, any other unit is logged and falls back to cm/s.
                Quarevo.Logger.MbLogger.LogError("SI string not defined for the given speed unitt " + pSpeedUnit);
                return C_SI_CM_PER_S;
            }
        }

        /// <summary>
        /// Adds emulators based on how many joysticks are already registered. Starting from 0, 1 or
        /// 2 joysticks fills up to Joystick3, and starting from 3 adds Joystick4. With 4 or more
        /// nothing is added.
        /// </summary>
        public static void RegisterJoystickEmulationValues(MbJoystickManager pJoystickManager)
        {
            if (pJoystickManager.getQuantity() == 0)
            {
                // Only the zero-joystick case binds keys (F1 and F2) to the first two emulators.
                // Every other emulator uses KeyCode.None.
                pJoystickManager.register(new MbJoystickEmulator(MbAJoystick.Joystick.Joystick1, "JoyEmul1_C1F1", MbJoystickEmulator.C_KEY_CONF1, KeyCode.F1));
                pJoystickManager.register(new MbJoystickEmulator(MbAJoystick.Joystick.Joystick2, "JoyEmul2_C1F2", MbJoystickEmulator.C_KEY_CONF1, KeyCode.F2));
                pJoystickManager.register(new MbJoystickEmulator(MbAJoystick.Joystick.Joystick3, "JoyEmul3_C2", MbJoystickEmulator.C_KEY_CONF2, KeyCode.None));
            }
            else if (pJoystickManager.getQuantity() == 1)
            {
                pJoystickManager.register(new MbJoystickEmulator(MbAJoystick.Joystick.Joystick2, "JoyEmul2_C1", MbJoystickEmulator.C_KEY_CONF1, KeyCode.None));
                pJoystickManager.register(new MbJoystickEmulator(MbAJoystick.Joystick.Joystick3, "JoyEmul3_C2", MbJoystickEmulator.C_KEY_CONF2, KeyCode.None));
            }
            else if (pJoystickManager.getQuantity() == 2)
            {
                pJoystickManager.register(new MbJoystickEmulator(MbAJoystick.Joystick.Joystick3, "JoyEmul3_C1", MbJoystickEmulator.C_KEY_CONF1, KeyCode.None));
            }
            else if (pJoystickManager.getQuantity() == 3)
            {
                pJoystickManager.register(new MbJoystickEmulator(MbAJoystick.Joystick.Joystick4, "JoyEmul4_C1", MbJoystickEmulator.C_KEY_CONF1, KeyCode.None));
            }
        }

        public static void RegisterDefaultGUIConfigurationValues(MbConfiguration pConfig)
        {
            // No GUI property at this time
        }
        public static void RegisterDefaultSIMUConfigurationValues(MbConfiguration pConfig)
        {
            // No SIMU property at this time
        }        

        public static bool Is360DegOrientationErrorWithinTolerances(float p360Orientation)
        {
            // Uses the global tolerance of 4 degrees.
            return Is360DegOrientationErrorWithinTolerances(p360Orientation, WFConstants.C_GLOBAL_ROTATION_TOLERANCE);
        }

        public static bool Is360DegOrientationErrorWithinTolerances(float p360Orientation, float pTolerance)
        {
            // With tolerance 4: 357 gives true (357 >= 356), 3 gives true, and 10 gives false. Any
            // value at or below the tolerance returns true, including negative ones.
            if (p360Orientation >= (360-pTolerance) || p360Orientation <= pTolerance)
            {
                return true;
            }

            return false;
        }
    }
}
