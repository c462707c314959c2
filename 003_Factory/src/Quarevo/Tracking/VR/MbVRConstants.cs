/*
 * Shared names, paths and settings for the VR tracking code, such as the scene root, the standby
 * prefab, the config section and the stereo layer names.
 */
using UnityEngine;

namespace Quarevo.Tracking.VR
{
    public static class MbVRConstants
    {
        public static readonly string C_TRACKING_ROOT_NAME = "TrackingRoot";
        
        /// <summary>
        /// Static field initializers run in textual order, so this must stay below
        /// C_TRACKING_ROOT_NAME; it yields TrackingRootDebug.
        /// </summary>
        public static readonly string C_DEBUG_TRACKING_ROOT_NAME = C_TRACKING_ROOT_NAME + "Debug";
        
        public static readonly string C_STANDBY_PREFAB_ROOT_NAME = "standbyScreen";
        
        public static readonly string C_STANDBY_PREFAB = MbConstants.C_RES_MODELS_FOLDER + "Standby/" + MbVRConstants.C_STANDBY_PREFAB_ROOT_NAME;
        
        /// <summary>
        /// Section under which the tracking manager reads and writes keys such as
        /// trackingRefreshDelay.
        /// </summary>
        public static readonly string C_CONFIG_SECTION = "Tracking";

        public static readonly string C_STEREO_LEFT_MASK = "left";

        public static readonly string C_STEREO_RIGHT_MASK = "right";

        public static readonly string C_STEREO_NO_PJ_MASK = "background";

        public static readonly string C_STEREO_NO_CORRECTION = "noCorrection";

        public static readonly string C_CORRECTION_NO_STEREO = "correctionNoStereo";

        /// <summary>
        /// Alpha is 0 for the board cameras' background.
        /// </summary>
        public static readonly Color32 C_STEREO_BKGD_COLOR = new Color32(200, 200, 200, 0);

        public static readonly string C_VR_LCAM_NAME = "MainCamera.Left";

        public static readonly string C_VR_RCAM_NAME = "MainCamera.Right";
    }
}
