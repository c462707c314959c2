/*
 * Severity levels where a larger value is more severe, from DEBUG 0 to FATAL 4.
 */
namespace Quarevo.Logger
{
  public enum MbLoggerSeverityLevel
  {
    LSL_FATAL = 0x4,
    LSL_ERROR = 0x3,
    LSL_WARNING = 0x2,
    LSL_INFO = 0x1,
    LSL_DEBUG = 0x0
  }
}
