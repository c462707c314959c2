/*
 * Input events, numbered implicitly from 0 for EVT_UNKNOWN: push, toggle and radio-toggle button
 * changes, three selections, nine joystick buttons each with down, hold and up, two analog
 * joystick axes, and two pedal buttons plus two analog pedals.
 */
namespace Factory.Application{
    public enum WFEvent {
        EVT_UNKNOWN,
        EVT_PUSH_BUTTON_DOWN,
        EVT_PUSH_BUTTON_UP,
        EVT_TOGGLE_BUTTON_ON,
        EVT_TOGGLE_BUTTON_OFF,
        EVT_RADIO_TOGGLE_BUTTON_ON,
        EVT_RADIO_TOGGLE_BUTTON_OFF,
        EVT_SELECT_BUTTON_0,
        EVT_SELECT_BUTTON_1,
        EVT_SELECT_BUTTON_2,
        /// <summary>
        /// Each joystick button spans three consecutive values, so button n DOWN is 10 + 3n; for
        /// button 2 that is 16.
        /// </summary>
        EVT_JOY_BUTTON_0_DOWN,
        EVT_JOY_BUTTON_0_HOLD,
        EVT_JOY_BUTTON_0_UP,
        EVT_JOY_BUTTON_1_DOWN,
        EVT_JOY_BUTTON_1_HOLD,
        EVT_JOY_BUTTON_1_UP,
        EVT_JOY_BUTTON_2_DOWN,
        EVT_JOY_BUTTON_2_HOLD,
        EVT_JOY_BUTTON_2_UP,
        EVT_JOY_BUTTON_3_DOWN,
        EVT_JOY_BUTTON_3_HOLD,
        EVT_JOY_BUTTON_3_UP,
        EVT_JOY_BUTTON_4_DOWN,
        EVT_JOY_BUTTON_4_HOLD,
        EVT_JOY_BUTTON_4_UP,
        EVT_JOY_BUTTON_5_DOWN,
        EVT_JOY_BUTTON_5_HOLD,
        EVT_JOY_BUTTON_5_UP,
        EVT_JOY_BUTTON_6_DOWN,
        EVT_JOY_BUTTON_6_HOLD,
        EVT_JOY_BUTTON_6_UP,
        EVT_JOY_BUTTON_7_DOWN,
        EVT_JOY_BUTTON_7_HOLD,
        EVT_JOY_BUTTON_7_UP,
        EVT_JOY_BUTTON_8_DOWN,
        EVT_JOY_BUTTON_8_HOLD,
        EVT_JOY_BUTTON_8_UP,
        EVT_ANALOG_JOY_AXIS_H,
        EVT_ANALOG_JOY_AXIS_V,
        /// <summary>
        /// Pedal button 0 DOWN comes after the two axes, at 39.
        /// </summary>
        EVT_PEDAL_BUTTON_0_DOWN,
        EVT_PEDAL_BUTTON_0_HOLD,
        EVT_PEDAL_BUTTON_0_UP,
        EVT_PEDAL_BUTTON_1_DOWN,
        EVT_PEDAL_BUTTON_1_HOLD,
        EVT_PEDAL_BUTTON_1_UP,
        EVT_ANALOG_PEDAL_0,
        EVT_ANALOG_PEDAL_1
    }
}
