/*
 * Draws a stack of text lines in the top-left corner with IMGUI, where the first line shows a
 * frame rate averaged over a fixed interval and coloured by thresholds. Update adds up per-frame
 * rates and, when the interval runs out, writes the average into the FPS line and resets the
 * counters. OnGUI then draws every line. The other lines stay empty until callers get them with
 * getLine and set their text or style.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbOverlayStatsComponent : MonoBehaviour
    {
        // Public members

        public float m_FpsUpdateIntervalS = 0.5f;
        /// <summary>
        /// An average at or above the high threshold shows green, a value strictly between the
        /// thresholds shows yellow, and one at or below the low threshold shows red, so exactly 30
        /// shows green.
        /// </summary>
        public float m_FpsLowThreshold = 10.0f;
        public float m_FpsHighThreshold = 30.0f;

        // Public enums

        public enum MbLineId
        {
            LI_FPS = 0,
            LI_USER_ENTRY_1,
            LI_USER_ENTRY_2,
            LI_USER_ENTRY_3,
            LI_USER_ENTRY_4
        };

        // Public API

        public MbLine getLine(MbLineId pEntry)
        {
            // Indexes by the enum's integer value, so MbLineId values must stay contiguous from 0
            // to match the array built in Awake.
            return mLines[(int)pEntry];
        }

        // Overlay Lines Management Class

        public class MbLine
        {
            public MbLine(string pText, GUIStyle pStyle)
            {
                mText = pText;
                mStyle = pStyle;
            }

            public MbLine()
                : this(string.Empty, new GUIStyle())
            {
                setColor(Color.white);
            }

            public string getText()
            {
                return mText;
            }

            public void setText(string pText)
            {
                mText = pText;
            }

            public GUIStyle getStyle()
            {
                return mStyle;
            }

            public void setStyle(GUIStyle pStyle)
            {
                mStyle = pStyle;
            }

            public void setColor(Color pColor)
            {
                // Changes the GUIStyle object itself, so lines given the same style through
                // setStyle change colour together.
                mStyle.normal.textColor = pColor;
            }

            public void OnGUI(int pVerticalPos)
            {
                // Each line is laid out in a fixed 200 by 20 pixel box at x = 10, at the height
                // passed in by the component.
                Rect lRect = new Rect(10, pVerticalPos, 200, 20);
                GUI.Label(lRect, mText, mStyle);
            }

            // Protected members

            protected string mText;
            protected GUIStyle mStyle;
        };

        // Private members

        private readonly int C_VERTICAL_MARGIN = 10;
        private readonly int C_LINE_HEIGHT = 10;

        private float mAccumulatedFps = 0f;
        private int mFramesCount = 0;
        private float mTimeLeft;

        private MbLine[] mLines;

        private void Awake()
        {
            // One line per MbLineId value, built in Awake so the lines exist before any Start
            // runs.
            mLines = new MbLine[MbEnumTools.GetValuesCount<MbLineId>()];
            for (int i = 0; i < mLines.Length; ++i)
            {
                mLines[i] = new MbLine();
            }
        }

        private void Start()
        {
            resetFpsData();
        }


        private void Update()
        {
            // Update Fps entry
            mTimeLeft -= Time.deltaTime;
            // Dividing timeScale by deltaTime removes the game-time scaling and gives this frame's
            // real-time rate. Example: 30 frames of 1/60 s at timeScale 1 add up to 1800, which
            // averages to 60 FPS.
            mAccumulatedFps += Time.timeScale / Time.deltaTime;
            ++mFramesCount;

            // If timer has expired, update entry and start timer again
            if (mTimeLeft <= 0.0)
            {
                // Retrieve fps
                float fps = mAccumulatedFps / mFramesCount;
                // The millisecond figure comes only from the last frame's deltaTime and is not
                // averaged.
                setText(MbLineId.LI_FPS, string.Format("{0:F2} FPS ({1:0.0} ms)", fps, Time.deltaTime * 1000f));

                // Change font color
                Color lColor = Color.green;
                if (fps < m_FpsHighThreshold && fps > m_FpsLowThreshold)
                {
                    lColor = Color.yellow;
                }
                else if (fps <= m_FpsLowThreshold)
                {
                    lColor = Color.red;
                }
                setColor(MbLineId.LI_FPS, lColor);

                // Restarts the interval at its full length and drops any time that went below
                // zero.
                resetFpsData();
            }
        }

        private void OnGUI()
        {
            int lVPos = C_VERTICAL_MARGIN;
            for (int i = 0; i < mLines.Length; ++i)
            {
                mLines[i].OnGUI(lVPos);
                // Lines start 10 px down and move 20 px (10 + 10) each time, so they sit at 10,
                // 30, 50 and so on.
                lVPos += C_LINE_HEIGHT + C_VERTICAL_MARGIN;
            }
        }

        private void resetFpsData()
        {
            mAccumulatedFps = 0f;
            mFramesCount = 0;
            mTimeLeft = m_FpsUpdateIntervalS;
        }

        private void setText(MbLineId pEntry, string pValue)
        {
            mLines[(int)pEntry].setText(pValue);
        }

        private void setColor(MbLineId pEntry, Color pColor)
        {
            mLines[(int)pEntry].setColor(pColor);
        }
    };
}
