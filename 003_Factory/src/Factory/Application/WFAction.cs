using System;

namespace Factory.Application {
    /// <summary>
    /// Members take implicit values from their position, starting with ACT_UNKNOWN at 0. Inserting,
    /// removing or reordering a member renumbers every member after it. New members appended at the
    /// end keep existing numbers, which is why claw 3 and 4 and caisson 3 and 4 come after
    /// unrelated entries.
    /// </summary>
    public enum WFAction {
        /// <summary>
        /// As value 0, this is also what a default-initialized WFAction holds.
        /// </summary>
        ACT_UNKNOWN,
        ACT_PROVISION_CONVEYOR_ON,
        ACT_PROVISION_CONVEYOR_OFF,
        ACT_BUTEE_OPEN,
        ACT_BUTEE_CLOSE,
        ACT_BUTEE_TOGGLE,
        ACT_BUTEE_EJECTOR_OPEN,
        ACT_BUTEE_EJECTOR_CLOSE,
        ACT_BUTEE_EJECTOR_TOGGLE,
        /// <summary>
        /// Each claw group follows the same DOWN, PAUSE, UP, TOGGLE order. Code that computes a
        /// member by offset from the first relies on that spacing.
        /// </summary>
        ACT_CART_ALL_CLAWS_DOWN,
        ACT_CART_ALL_CLAWS_PAUSE,
        ACT_CART_ALL_CLAWS_UP,
        ACT_CART_ALL_CLAWS_TOGGLE,
        ACT_CART_CLAW_1_DOWN,
        ACT_CART_CLAW_1_PAUSE,
        ACT_CART_CLAW_1_UP,
        ACT_CART_CLAW_1_TOGGLE,
        ACT_CART_CLAW_2_DOWN,
        ACT_CART_CLAW_2_PAUSE,
        ACT_CART_CLAW_2_UP,
        ACT_CART_CLAW_2_TOGGLE,
        /// <summary>
        /// Each caisson has a pair of values, with the _INV member placed right after its base
        /// member.
        /// </summary>
        ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD,
        ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV,
        ACT_CART_CAISSON_1_FORWARD_BACKWARD,
        ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV,
        ACT_CART_CAISSON_2_FORWARD_BACKWARD,
        ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV,
        ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD,        // Internal action, binds to send command with data values
        ACT_CART_CLAWS_POS_STRONG,
        ACT_CART_CLAWS_POS_WEAK,
        ACT_CART_CLAWS_POS_TOGGLE,
        ACT_CART_SHIFT,
        ACT_CART_CHANGE_SPEED,
        ACT_CART_CHANGE_SPEED_INV,
        ACT_CART_TRUNK_MECA_ROTATE_UP,
        ACT_CART_TRUNK_MECA_ROTATE_DOWN,
        ACT_CART_TRUNK_MECA_ROTATE_TOGGLE,
        ACT_CART_TRUNK_CLAWS_ROTATE_UP,
        ACT_CART_TRUNK_CLAWS_ROTATE_DOWN,
        ACT_ANALOG_CART_TRUNK_ROTATE_CW,
        ACT_ANALOG_CART_TRUNK_ROTATE_CCW,
        ACT_BLADE_GUIDE_UP,
        ACT_BLADE_GUIDE_DOWN,
        /// <summary>
        /// The shortcut suffixes are part of the names only. The values still come from position.
        /// </summary>
        ACT_SYSTEM_DIVISION_SHORTCUT_015,
        ACT_SYSTEM_DIVISION_SHORTCUT_027,
        ACT_SYSTEM_DIVISION_SHORTCUT_032,
        ACT_SYSTEM_DIVISION_SHORTCUT_042,
        ACT_SYSTEM_DIVISION_SHORTCUT_055,
        ACT_SYSTEM_DIVISION_SHORTCUT_059,
        ACT_SYSTEM_DIVISION_SHORTCUT_180,
        ACT_SYSTEM_DIVISION_SHORTCUT_200,
        ACT_SYSTEM_DIVISION_SHORTCUT_220,
        /// <summary>
        /// Keys 0 to 9 are consecutive, so digit n sits at ACT_SYSTEM_DIVISION_KEY_0_PRESSED + n.
        /// </summary>
        ACT_SYSTEM_DIVISION_KEY_0_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_1_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_2_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_3_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_4_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_5_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_6_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_7_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_8_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_9_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_MINUS_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_MULT_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED,
        ACT_SYSTEM_DIVISION_KEY_PROG_PRESSED,
        ACT_SELECT_ZONE_TRASH,              // Clic sur la zone trash à l'ecran
        ACT_SELECT_ZONE_F,              // Clic sur la zone F à l'ecran
        ACT_SELECT_ZONE_A,              // Clic sur la zone A à l'ecran
        ACT_CART_CLAW_3_DOWN,
        ACT_CART_CLAW_3_PAUSE,
        ACT_CART_CLAW_3_UP,
        ACT_CART_CLAW_3_TOGGLE,
        ACT_CART_CLAW_4_DOWN,
        ACT_CART_CLAW_4_PAUSE,
        ACT_CART_CLAW_4_UP,
        ACT_CART_CLAW_4_TOGGLE,
        ACT_CART_CAISSON_3_FORWARD_BACKWARD,
        ACT_CART_CAISSON_3_FORWARD_BACKWARD_INV,
        ACT_CART_CAISSON_4_FORWARD_BACKWARD,
        ACT_CART_CAISSON_4_FORWARD_BACKWARD_INV,
        ACT_SELECT_ZONE_1,              // Clic sur la zone 1 à l'ecran
        ACT_SELECT_ZONE_2,              // Clic sur la zone 2 à l'ecran
        ACT_SELECT_ZONE_3,              // Clic sur la zone 3 à l'ecran
        ACT_SELECT_ZONE_4,              // Clic sur la zone 4 à l'ecran
        ACT_BORNE_1_ON,                 // Action de faire apparaitre les touches de la console 
        ACT_BORNE_1_OFF,                // Action de faire disparaitre les touches de la console 
        ACT_BORNE_1_TOGGLE,             // Action de faire alterner l'état des touches de la console 
        ACT_BORNE_2_ON,                 // Action de faire apparaitre les touches de la console 
        ACT_BORNE_2_OFF,                // Action de faire disparaitre les touches de la console 
        ACT_BORNE_2_TOGGLE,             // Action de faire alterner l'état des touches de la console 
        ACT_BORNE_3_ON,                 // Action de faire apparaitre les touches de la console 
        ACT_BORNE_3_OFF,                // Action de faire disparaitre les touches de la console 
        ACT_BORNE_3_TOGGLE,             // Action de faire alterner l'état des touches de la console 
        ACT_BORNE_4_ON,                 // Action de faire apparaitre les touches de la console 
        ACT_BORNE_4_OFF,                // Action de faire disparaitre les touches de la console 
        ACT_BORNE_4_TOGGLE,             // Action de faire alterner l'état des touches de la console 
        ACT_BILLON_ROTATE_LEFT,             // Rotation gauche
        ACT_BILLON_ROTATE_RIGHT,             // Rotation droite
        ACT_BILLON_ROTATE_STOP,             // Stopper rotation
        ACT_RETAKE_ON,                        // Action Retake:  ON
        ACT_RETAKE_OFF,                        // Action Retake:  OFF
        ACT_RETAKE_LEFT,                       // Action Retake:  LEFT
        ACT_RETAKE_RIGHT,                      // Action Retake:  RIGHT
        ACT_RETAKE_STOP ,                      // Action Retake:  STOP
        ACT_BLADE_GUIDE_STOP,
        ACT_SYSTEM_DIVISION_CONIC_BUTTON,
        ACT_POWER_ON_SCREEN_1,
        ACT_POWER_ON_SCREEN_2,
        ACT_POWER_ON_SCREEN_3,
        ACT_POWER_ON_SCREEN_4,
        ACT_POWER_OFF_SCREEN_1,
        ACT_POWER_OFF_SCREEN_2,
        ACT_POWER_OFF_SCREEN_3,
        ACT_POWER_OFF_SCREEN_4,
        ACT_SELECT_PROVISION_RECYCLING,
        ACT_SELECT_PROVISION_STANDARD,
        ACT_SELECT_PROVISION_NONE,
        ACT_ANALOG_BILLON_ROTATE_CW,           // Action utilisant la valeur analogique du joystick
        ACT_ANALOG_BILLON_ROTATE_CCW,          // Action utilisant la valeur analogique du joystick
        ACT_DISPLAY_ON_SCREEN_1,
        ACT_DISPLAY_ON_SCREEN_2,
        ACT_DISPLAY_ON_SCREEN_3,
        ACT_DISPLAY_ON_SCREEN_4,
        ACT_ELT_START,
        ACT_ELT_STOP,
        ACT_ANALOG_ELT_MOVE,        // Action utilisant la valeur analogique du joystick
        ACT_ANALOG_ELT_MOVE_INV,
        ACT_CLEAN_CELLS,
        ACT_ENABLE_PRODUCT_1,
        ACT_ENABLE_PRODUCT_2,
        ACT_ENABLE_PRODUCT_3,
        ACT_DISABLE_PRODUCT_1,
        ACT_DISABLE_PRODUCT_2,
        ACT_DISABLE_PRODUCT_3,
        ACT_SELECT_MAIN_ELEMENT,
        ACT_SELECT_RECYCLE_ELEMENT,
        ACT_SELECT_ELEMENT_1,
        ACT_SELECT_ELEMENT_2,
        ACT_SELECT_ELEMENT_3,
        ACT_SELECT_ELEMENT_4,
        ACT_SELECT_ELEMENT_5,
        ACT_SELECT_ELEMENT_6,
        ACT_SELECT_ELEMENT_7,
        ACT_SELECT_ELEMENT_8,
        ACT_STOP_CHAIN,
        ACT_START_CHAIN,
        /// <summary>
        /// Layers 0 to 4 are consecutive, so layer n is ACT_SYSTEM_DIVISION_SET_LAYER_0 + n.
        /// </summary>
        ACT_SYSTEM_DIVISION_SET_LAYER_0,
        ACT_SYSTEM_DIVISION_SET_LAYER_1,
        ACT_SYSTEM_DIVISION_SET_LAYER_2,
        ACT_SYSTEM_DIVISION_SET_LAYER_3,
        ACT_SYSTEM_DIVISION_SET_LAYER_4,
        ACT_SYSTEM_DIVISION_LAYER_QUANTITY,
        ACT_TOGGLE_BUTTON_RADIO,
        /// <summary>
        /// Each modifier has an ON/OFF pair, so modifier n's ON is ACT_MODIFIER_0_ON + 2n. For
        /// example, modifier 3 is ON + 6.
        /// </summary>
        ACT_MODIFIER_0_ON,
        ACT_MODIFIER_0_OFF,
        ACT_MODIFIER_1_ON,
        ACT_MODIFIER_1_OFF,
        ACT_MODIFIER_2_ON,
        ACT_MODIFIER_2_OFF,
        ACT_MODIFIER_3_ON,
        ACT_MODIFIER_3_OFF,
        ACT_MODIFIER_4_ON,
        ACT_MODIFIER_4_OFF,
        ACT_MODIFIER_5_ON,
        ACT_MODIFIER_5_OFF,
        ACT_MODIFIER_6_ON,
        ACT_MODIFIER_6_OFF,
        ACT_MODIFIER_7_ON,
        ACT_MODIFIER_7_OFF,
        ACT_MODIFIER_8_ON,
        ACT_MODIFIER_8_OFF,
        ACT_MODIFIER_9_ON,
        ACT_MODIFIER_9_OFF,
    }
}
