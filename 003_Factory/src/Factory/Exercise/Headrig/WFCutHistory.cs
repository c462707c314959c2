/*
 * Keeps an append-only record of performed cuts, each stored as an orientation and a reference
 * distance, and hands back the newest one on request.
 */
using System.Collections.Generic;

namespace Factory.Exercise.Headrig
{
    public class WFCutInfo
    {
        public float Orientation;
        public float RefDistance;

        public WFCutInfo()
        {
            Orientation = 0f;
            RefDistance = 0f;
        }

        /// <summary>
        /// Shared placeholder with both values at 0; getLast returns this same instance whenever no
        /// cut has been recorded.
        /// </summary>
        public static readonly WFCutInfo NULL = new WFCutInfo();
    }

    public class WFCutHistory
    {        
        protected List<WFCutInfo> mHistory;

        public WFCutHistory()
        {
            mHistory = new List<WFCutInfo>();
        }

        public void add(float pOrientation, float pRefDistance)
        {
            WFCutInfo lInfo = new WFCutInfo();
            lInfo.Orientation = pOrientation;
            lInfo.RefDistance = pRefDistance;

            mHistory.Add(lInfo);
        }

        public int getQuantity()
        {
            return mHistory.Count;
        }

        public WFCutInfo getLast()
        {
            if (getQuantity() > 0)
            {
                // The newest entry is the last one appended; e.g. after three adds this is index
                // 2.
                return mHistory[getQuantity() - 1];
            }
            return WFCutInfo.NULL;
        }
    }
}
