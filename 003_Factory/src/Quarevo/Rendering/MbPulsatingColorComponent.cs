/*
 * Makes a renderer's emission colour pulse between its original value and a point halfway toward a
 * chosen colour, with an optional start delay. setGameObjectToPulse records the original emission
 * colour. Start picks the target object and decides whether to pulse at once. Update either writes
 * the next colour or checks whether the delay has passed.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbPulsatingColorComponent : MonoBehaviour
    {
        // Public Members

        public bool IsPulsating { get; set; }


        // Public API

        public void setDelay(long pDelay)
        {
            mDelay = pDelay;
        }
        
        public void stop()
        {
            setColor(mDefaultColor);
        }

        public void setGameObjectToPulse(GameObject pGO)
        {
            mGO = pGO;
            // Reading material gives the renderer its own material instance; emission is enabled
            // before the current _EmissionColor is recorded as the colour that stop restores.
            mGO.GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
            mDefaultColor = mGO.GetComponent<Renderer>().material.GetColor("_EmissionColor");
        }

        public void setPulsatingColor(Color pColor)
        {
            mPulsatingColor = pColor;
        }

        // Protected members

        protected GameObject mGO;

        protected Color mDefaultColor;
        // Cyan unless setPulsatingColor chooses another.
        protected Color mPulsatingColor = Color.cyan;

        protected long mDelay;
        protected long mStartTime;


        // Private methods

        private void Start()
        {
            // The component's own object pulses unless setGameObjectToPulse chose another.
            if (mGO == null)
            {
                setGameObjectToPulse(this.gameObject);
            }

            // A zero delay starts pulsing at once; otherwise Update waits until MbUtilities
            // reports more than mDelay elapsed since mStartTime.
            IsPulsating = (mDelay == 0);
            mStartTime = MbUtilities.GetExecutionTime();
        }
        
        private void Update()
        {
            if (IsPulsating)
            {
                // The target is only halfway to mPulsatingColor, and PingPong over 1 gives a
                // two-second cycle. Example: at Time.time 0.5 the colour is a quarter of the way
                // from the default to the pulsating colour.
                Color lTransitionColor = Color.Lerp(mDefaultColor, mPulsatingColor, 0.5f);
                Color lColor = Color.Lerp(mDefaultColor, lTransitionColor, Mathf.PingPong(Time.time, 1));
                setColor(lColor);
            }
            else
            {
                if ((mDelay != 0) && (MbUtilities.GetExecutionTimeSince(mStartTime) > mDelay))
                {
                    IsPulsating = true;
                }
            }
        }

        public void setColor(Color pColor)
        {
            mGO.GetComponent<Renderer>().material.SetColor("_EmissionColor", pColor);
        }
    }
}
