/*
 * Calibration helper choice (none, projector or camera), numbered 0 to 2.
 */
namespace Quarevo.Tracking.VR
{
  public enum MbVRCalibrationHelpersOption
  {
    CH_NONE,
    CH_PROJECTOR,
    CH_CAMERA
  }
}
