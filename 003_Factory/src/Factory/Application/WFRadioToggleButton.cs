/*
 * Models a two-state radio toggle button whose label and on/off state are saved to JSON. Events
 * set mState, and that same field is written under "init_state", so saving after events records
 * the current state as the initial one. RADIO_NO_STATE and NO_LABEL are left out of the JSON, and
 * a missing label key is read back as NO_LABEL.
 */
using Quarevo.Tools;

namespace Factory.Application
{
    public class WFRadioToggleButton : WFAbstractButton
    {
        public const string MB_OBJECT_TYPE = "RADIOTOGGLEBUTTON";

        protected WFRadioToggleButton.WFLabel mLabel;
        protected WFRadioToggleButton.WFState mState;

        #region Serialization, Parsing etc...

        private const string TAG_LABEL = "label";
        private const string TAG_INIT_STATE = "init_state";

        #endregion

        public enum WFLabel
        {
            NO_LABEL,

            LABEL_ZONE_T,
            LABEL_ZONE_F,
            LABEL_ZONE_A,

            LABEL_ZONE_1,
            LABEL_ZONE_2,
            LABEL_ZONE_3,
            LABEL_ZONE_4,

            LABEL_UNKNOWN
        }

        public enum WFState
        {
            RADIO_NO_STATE,
            RADIO_STATE_ON,
            RADIO_STATE_OFF
        }

        /// <summary>
        /// LABEL_UNKNOWN keeps a default button invisible, and RADIO_NO_STATE means no "init_state"
        /// key is written.
        /// </summary>
        public WFRadioToggleButton() : this(WFLabel.LABEL_UNKNOWN, WFState.RADIO_NO_STATE)
        {
        }

        /// <summary>
        /// A labelled button starts off unless a state is given.
        /// </summary>
        public WFRadioToggleButton(WFRadioToggleButton.WFLabel pLabel) : this(pLabel, WFState.RADIO_STATE_OFF)
        {
        }

        public WFRadioToggleButton(WFRadioToggleButton.WFLabel pLabel, WFRadioToggleButton.WFState pInitState)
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
        /// Only the ON and OFF events are claimed, each setting mState directly, so repeated ON
        /// events leave it on; other events return false and change nothing.
        /// </summary>
        public override bool onEvent(WFEvent pEvent)
        {
            if (pEvent == WFEvent.EVT_RADIO_TOGGLE_BUTTON_ON)
            {
                mState = WFState.RADIO_STATE_ON;
                return true;
            }
            else if (pEvent == WFEvent.EVT_RADIO_TOGGLE_BUTTON_OFF)
            {
                mState = WFState.RADIO_STATE_OFF;
                return true;
            }

            return false;
        }

        #endregion

        #region WFJsonableObject implementation

        protected override void objectToJson(JSONClass pJson)
        {
            if (mLabel != WFLabel.NO_LABEL)
            {
                pJson[TAG_LABEL] = mLabel.ToString();
            }

            if (mState != WFState.RADIO_NO_STATE)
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
                mLabel = MbEnumTools.FromString<WFRadioToggleButton.WFLabel>(pJson[TAG_LABEL], WFLabel.LABEL_UNKNOWN);
            }

            // The state is read without the null check used for the label, passing RADIO_NO_STATE
            // as FromString's second argument.
            mState = MbEnumTools.FromString<WFRadioToggleButton.WFState>(pJson[TAG_INIT_STATE], WFState.RADIO_NO_STATE);
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }

        #endregion
    }
}
