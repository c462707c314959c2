/*
 * Models a three-position select button: each of three select events sets mState to STATE_0,
 * STATE_1 or STATE_2, and the label names the set of positions shown. Label and current state are
 * written to JSON under "label" and "init_state", skipping NO_LABEL and NO_STATE, and a missing
 * label key is read back as NO_LABEL.
 */
using Quarevo.Tools;
namespace Factory.Application
{
    public class WFSelectButton : WFAbstractButton
    {
        public const string MB_OBJECT_TYPE = "SELECTBUTTON";

        protected WFSelectButton.WFLabel mLabel;
        protected WFSelectButton.WFState mState;

        #region Serialization, Parsing etc...

        private const string TAG_LABEL = "label";
        private const string TAG_INIT_STATE = "init_state";

        #endregion

        public enum WFLabel
        {
            NO_LABEL,

            LABEL_0_1_2,
            LABEL_1_2_3,
            LABEL_A_B_C,

            LABEL_UNKNOWN
        }

        public enum WFState
        {
            NO_STATE,
            STATE_0,
            STATE_1,
            STATE_2
        }

        /// <summary>
        /// LABEL_UNKNOWN hides a default button, and NO_STATE keeps "init_state" out of its JSON.
        /// </summary>
        public WFSelectButton() : this(WFLabel.LABEL_UNKNOWN, WFState.NO_STATE)
        {
        }

        /// <summary>
        /// A labelled button starts in the first position, STATE_0.
        /// </summary>
        public WFSelectButton(WFSelectButton.WFLabel pLabel) : this(pLabel, WFState.STATE_0)
        {
        }

        public WFSelectButton(WFSelectButton.WFLabel pLabel, WFSelectButton.WFState pInitState)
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
        /// Events map one-to-one onto positions, so a jump from STATE_0 straight to STATE_2 is
        /// allowed; the return value reports whether the event was one of the three.
        /// </summary>
        public override bool onEvent(WFEvent pEvent)
        {
            if (pEvent == WFEvent.EVT_SELECT_BUTTON_0)
            {
                mState = WFState.STATE_0;
                return true;
            }
            else if (pEvent == WFEvent.EVT_SELECT_BUTTON_1)
            {
                mState = WFState.STATE_1;
                return true;
            }
            else if (pEvent == WFEvent.EVT_SELECT_BUTTON_2)
            {
                mState = WFState.STATE_2;
                return true;
            }

            return false;
        }

        #endregion

        #region WFJsonableObject implementation

        /// <summary>
        /// mState holds the current position, so the value saved as "init_state" is whichever
        /// position the last select event chose.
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
                mLabel = MbEnumTools.FromString<WFSelectButton.WFLabel>(pJson[TAG_LABEL], WFLabel.LABEL_UNKNOWN);
            }

            // No null check here, unlike the label; NO_STATE is passed as FromString's second
            // argument.
            mState = MbEnumTools.FromString<WFSelectButton.WFState>(pJson[TAG_INIT_STATE], WFState.NO_STATE);
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }

        #endregion
    } 
}
