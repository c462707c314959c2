/*
 * Holds one cut's orientation and reference distance, both starting at zero.
 */
namespace Factory.Exercise.HeadrigG4
{
	public class WFCutInfo
	{
		public float Orientation;
		public float RefDistance;

		public WFCutInfo()
		{
			Orientation = 0;
			RefDistance = 0;
		}

		/// <summary>
		/// Shared all-zero instance that WFCutHistory.getLast returns when its history is empty.
		/// </summary>
		public static readonly WFCutInfo NULL = new WFCutInfo();
	}
}
