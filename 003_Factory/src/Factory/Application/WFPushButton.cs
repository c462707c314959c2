/*
 * Models a push button widget whose only data is a label from a fixed set, saved to JSON under
 * "label". The button is visible unless its label is LABEL_UNKNOWN, which is what the
 * parameterless constructor sets, so a default button stays hidden. Push events are claimed but
 * change nothing.
 */
using Quarevo.Tools;

namespace Factory.Application
{
    public class WFPushButton : WFAbstractButton
    {
        public const string MB_OBJECT_TYPE = "PUSHBUTTON";

        protected WFPushButton.WFLabel mLabel;

        #region Serialization, Parsing etc...

        private const string TAG_LABEL = "label";

        #endregion

        #region Abstract methods of WFAbstractWidget

        public override bool isVisible()
        {
            // NO_LABEL counts as visible here; only LABEL_UNKNOWN hides the button.
            if (mLabel != WFLabel.LABEL_UNKNOWN)
            {
                return true;
            }

            return false;
        }

        public WFPushButton() : this(WFLabel.LABEL_UNKNOWN)
        {
        }

        public WFPushButton(WFLabel pLabel)
        {
            mLabel = pLabel;
        }

        /// <summary>
        /// Returns true for the down and up events and false for the rest, so the caller can tell
        /// whether the event was handled; no pressed state is kept.
        /// </summary>
        public override bool onEvent(WFEvent pEvent)
        {
            if ((pEvent == WFEvent.EVT_PUSH_BUTTON_DOWN) || (pEvent == WFEvent.EVT_PUSH_BUTTON_UP))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region WFJsonableObject implementation

        /// <summary>
        /// Skipping NO_LABEL keeps round trips exact: a NO_LABEL button writes no key and
        /// objectFromJson maps a missing key back to NO_LABEL, while LABEL_UNKNOWN is written as
        /// its name.
        /// </summary>
        protected override void objectToJson(JSONClass pJson)
        {
            if (mLabel != WFLabel.NO_LABEL)
            {
                pJson[TAG_LABEL] = mLabel.ToString();
            }
        }

        protected override void objectFromJson(JSONClass pJson)
        {
            if (pJson[TAG_LABEL] == null)
            {
                mLabel = WFLabel.NO_LABEL;
                return;
            }

            // A present label goes through FromString with LABEL_UNKNOWN as its second argument,
            // the value isVisible treats as hidden.
            mLabel = MbEnumTools.FromString<WFPushButton.WFLabel>(pJson[TAG_LABEL], WFLabel.LABEL_UNKNOWN);
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }

        #endregion

        /// <summary>
        /// Labels are written with ToString, so each member's name is its JSON text and renaming
        /// one changes the output; NO_LABEL and LABEL_UNKNOWN are the two sentinels at the ends.
        /// </summary>
        public enum WFLabel
        {
            NO_LABEL,

            LABEL_A,
            LABEL_B,
            LABEL_C,
            LABEL_D,
            LABEL_E,

            LABEL_F,
            LABEL_G,
            LABEL_H,
            LABEL_I,
            LABEL_J,

            LABEL_K,
            LABEL_L,
            LABEL_M,
            LABEL_N,
            LABEL_O,

            LABEL_P,
            LABEL_Q,
            LABEL_R,
            LABEL_S,
            LABEL_T,

            LABEL_U,
            LABEL_V,
            LABEL_W,
            LABEL_X,
            LABEL_Y,

            LABEL_Z,

            LABEL_0,
            LABEL_1,
            LABEL_2,
            LABEL_3,
            LABEL_4,

            LABEL_5,
            LABEL_6,
            LABEL_7,
            LABEL_8,
            LABEL_9,


            LABEL_P1,
            LABEL_P2,
            LABEL_P3,

            LABEL_RAZ,
            LABEL_MULT,

            LABEL_PLUS,
            LABEL_MINUS,
            LABEL_FIXE,
            LABEL_FLOTTANT,

            LABEL_ZONE_T,
            LABEL_ZONE_A,
            LABEL_ZONE_F,

            LABEL_PROG,

            LABEL_ZONE_1,
            LABEL_ZONE_2,
            LABEL_ZONE_3,
            LABEL_ZONE_4,

            LABEL_ARROW_UP,
            LABEL_ARROW_DOWN,
            LABEL_ARROW_LEFT,
            LABEL_ARROW_RIGHT,

            LABEL_CONIC_BUTTON,
            LABEL_DOUBLE_ARROW_UP,
            LABEL_DOUBLE_ARROW_DOWN,
            LABEL_DOUBLE_ARROW_LEFT,
            LABEL_DOUBLE_ARROW_RIGHT,
            LABEL_SWITCH_1_A,
            LABEL_SWITCH_A_1,

            LABEL_UNKNOWN
        } 
    }
}
