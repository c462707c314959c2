/*
 * Models an on/off toggle button with a label from a fixed set; toggle events set mState, and the
 * label and state are saved to JSON under "label" and "init_state". Because onEvent updates the
 * field written as "init_state", a button saved after being toggled records its current state as
 * its starting state. The button is visible unless its label is LABEL_UNKNOWN.
 */
using Quarevo.Tools;

namespace Factory.Application
{
    public class WFToggleButton : WFAbstractButton
    {
        public const string MB_OBJECT_TYPE = "TOGGLEBUTTON";

        protected WFToggleButton.WFLabel mLabel;
        protected WFToggleButton.WFState mState;

        #region Serialization, Parsing etc...

        private const string TAG_LABEL = "label";
        private const string TAG_INIT_STATE = "init_state";

        #endregion

        /// <summary>
        /// Labels are written with ToString, so a member's name is its JSON text and renaming one
        /// changes the output; NO_LABEL and LABEL_UNKNOWN act as sentinels rather than captions.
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

            LABEL_BORNE_1,
            LABEL_BORNE_2,
            LABEL_BORNE_3,
            LABEL_BORNE_4,

            LABEL_RETAKE,

            LABEL_UNKNOWN
        }

        public enum WFState
        {
            NO_STATE,
            STATE_ON,
            STATE_OFF
        }

        /// <summary>
        /// LABEL_UNKNOWN hides a default button, and NO_STATE keeps "init_state" out of its JSON.
        /// </summary>
        public WFToggleButton() : this(WFLabel.LABEL_UNKNOWN, WFState.NO_STATE)
        {
        }

        /// <summary>
        /// A labelled button starts off.
        /// </summary>
        public WFToggleButton(WFToggleButton.WFLabel pLabel) : this(pLabel, WFState.STATE_OFF)
        {
        }

        public WFToggleButton(WFToggleButton.WFLabel pLabel, WFToggleButton.WFState pInitState)
        {
            mLabel = pLabel;
            mState = pInitState;
        }

        #region Abstract methods of WFAbstractWidget

        public override bool isVisible()
        {
            if (mLabel != WFLabel.LABEL_UNKNOWN)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the state directly rather than flipping it, so two ON events in a row leave it on;
        /// returns false for events that are not toggle events.
        /// </summary>
        public override bool onEvent(WFEvent pEvent)
        {
            if (pEvent == WFEvent.EVT_TOGGLE_BUTTON_ON)
            {
                mState = WFState.STATE_ON;
                return true;
            }
            else if (pEvent == WFEvent.EVT_TOGGLE_BUTTON_OFF)
            {
                mState = WFState.STATE_OFF;
                return true;
            }

            return false;
        }

        #endregion

        #region WFJsonableObject implementation

        /// <summary>
        /// NO_LABEL and NO_STATE are omitted; when read back, a missing label becomes NO_LABEL
        /// again.
        /// </summary>
        protected override void objectToJson(JSONClass pJson)
        {
            if (mLabel != WFLabel.NO_LABEL)
            {
                pJson[TAG_LABEL] = mLabel.ToString();
            }

            if (mState != WFState.NO_STATE)
            {
                pJson[TAG_INIT_STATE] = mState.ToString();
            }
        }

        protected override void objectFromJson(JSONClass pJson)
        {
            if (pJson[TAG_LABEL] == null)
            {
                mLabel = WFLabel.NO_LABEL;
            }
            else
            {
                mLabel = MbEnumTools.FromString<WFToggleButton.WFLabel>(pJson[TAG_LABEL], WFLabel.LABEL_UNKNOWN);
            }

            // State is read without the label's null check, passing NO_STATE as FromString's
            // second argument.
            mState = MbEnumTools.FromString<WFToggleButton.WFState>(pJson[TAG_INIT_STATE], WFState.NO_STATE);
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }

        #endregion
    }
}
