using System.Collections.Generic;

namespace Factory.Exercise.HeadrigG4
{
	public class WFCutHistory
	{
		protected List<WFCutInfo> mHistory;

		public WFCutHistory()
		{
			mHistory = new List<WFCutInfo>();
		}

		/// <summary>
		/// Add cut infos
		/// </summary>
		/// <param name="pOrientation">Orientation</param>
		/// <param name="pRefDistance">Reference Distance</param>
		public void add(float pOrientation, float pRefDistance)
		{
			// Each cut gets a new entry, so earlier entries returned by getLast keep their values.
			WFCutInfo vInfo = new WFCutInfo();
			vInfo.Orientation = pOrientation;
			vInfo.RefDistance = pRefDistance;

			mHistory.Add(vInfo);
		}

		/// <summary>
		/// Get the number of cut infromations
		/// </summary>
		/// <returns>Number of cut informations</returns>
		public int getQuantity()
		{
			return mHistory.Count;
		}

		/// <summary>
		/// Get the lastest cut informations
		/// </summary>
		/// <returns>Return the latest cut informations if there any, WFCutInfo.NULL if not</returns>
		public WFCutInfo getLast()
		{
			// An empty history returns the shared NULL entry instead of throwing.
			if (getQuantity() > 0)
			{
				return mHistory[getQuantity() - 1];
			}
			return WFCutInfo.NULL;
		}
	}
}
