/*
 * Device codes: right joystick 0, left 1, pedal 2, unlike WFEventSender's numbering.
 */
namespace Factory {
    public enum WFDeviceId {
        RIGHT_JOY =0,
        LEFT_JOY = 1,
        PEDAL_JOY = 2,
    }
}
