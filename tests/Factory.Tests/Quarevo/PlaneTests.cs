using Quarevo.Rendering;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The rules that the cut of a log rests on: a plane with the saw's thickness parts points into
	/// front, back and over the kerf, and cut vertices closer than an epsilon are one vertex.
	/// </summary>
	public class PlaneTests
	{
		// A blade 0.1 thick at z = 3, facing -z: the kerf runs from z = 2.95 to z = 3.05.
		private static readonly MbPlane S_SAW = new MbPlane(new Vector3(0, 0, -1), new Vector3(1, 2, 3), 0.1f);

		[Fact]
		public void APointIsOverThePlaneWithinHalfItsThickness()
		{
			Assert.Equal(MbPlane.MbSide.PS_FRONT, S_SAW.getPointSide(new Vector3(5, 5, 2.9f)));
			Assert.Equal(MbPlane.MbSide.PS_OVER, S_SAW.getPointSide(new Vector3(5, 5, 2.96f)));
			Assert.Equal(MbPlane.MbSide.PS_OVER, S_SAW.getPointSide(new Vector3(5, 5, 3.04f)));
			Assert.Equal(MbPlane.MbSide.PS_BACK, S_SAW.getPointSide(new Vector3(5, 5, 3.1f)));
		}

		[Fact]
		public void TheFrontAndBackPlanesFaceAwayFromTheKerf()
		{
			Vector3 lInKerf = new Vector3(0, 0, 3.02f);
			Vector3 lBeyond = new Vector3(0, 0, 3.2f);

			Assert.Equal(MbPlane.MbSide.PS_BACK, S_SAW.getFrontPlane().getPointSide(lInKerf));
			Assert.Equal(MbPlane.MbSide.PS_BACK, S_SAW.getBackPlane().getPointSide(lInKerf));
			Assert.Equal(MbPlane.MbSide.PS_FRONT, S_SAW.getBackPlane().getPointSide(lBeyond));
		}

		[Fact]
		public void KeysWithinTheEpsilonAreOneKey()
		{
			MbVector3ToIntMap lMap = new MbVector3ToIntMap(0.001f);
			lMap.addEntry(new Vector3(1, 2, 3), 7, true);
			lMap.addEntry(new Vector3(-4, 0, 0), 8, true);

			Assert.Equal(7, lMap.getEntry(new Vector3(1.0006f, 2, 3.0006f), false, true).Value);
			Assert.Null(lMap.getEntry(new Vector3(1.002f, 2, 3), false, true));

			lMap.addEntry(new Vector3(1, 2.0005f, 3), 9, true);
			Assert.Equal(2, lMap.Count);
			Assert.Equal(9, lMap.getEntry(new Vector3(1, 2, 3), false, true).Value);
		}
	}
}
