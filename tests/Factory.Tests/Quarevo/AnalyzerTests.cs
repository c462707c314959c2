using Factory.Analyzer;
using Quarevo.Analyzer;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The exercise's analyzers as WFExerciseContext holds them: each frame the core runs the
	/// enabled ones, and a step reports each distinct code by its WFAnalyserResultsCode name.
	/// </summary>
	public class AnalyzerTests
	{
		/// <summary>Reports its code when the frame's text names it, as WFCutMiscAnalyzer does from the tool.</summary>
		private class Rule : MbAAnalyzer<string>
		{
			public int mCleared;
			private readonly long mCode;
			public Rule(string pUId, long pCode) : base(MbAnalyzerID.MAID_0, pUId) { mCode = pCode; }
			protected override long updateImpl(string pFrame) { return pFrame.Contains(mUId) ? mCode : WFAnalyserResultsCode.WF_RC_NOTHING; }
			public override void clear() { mCleared++; }
		}

		[Fact]
		public void EnabledAnalyzersReportEachDistinctCodeOnce()
		{
			var lCore = new MbCoreAnalyzer<string>();
			var lClaws = new Rule("claws", WFAnalyserResultsCode.WF_RC_CLAWS_CUTTING);
			var lBlade = new Rule("blade", WFAnalyserResultsCode.WF_RC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN);
			lCore.addAnalyzer(lClaws, true);
			lCore.addAnalyzer(new Rule("claws", WFAnalyserResultsCode.WF_RC_CLAWS_CUTTING), true);
			lCore.addAnalyzer(lBlade, false);

			long lCode = Assert.Single(lCore.update("claws blade"));
			Assert.Equal((long)MbAnalyzerID.MAID_0 | WFAnalyserResultsCode.WF_RC_CLAWS_CUTTING, lCode);
			Assert.Equal("WF_RC_CLAWS_CUTTING", WFAnalyserResultsCode.GetValueName(lCode));
			Assert.Empty(lCore.update("nothing"));

			lCore.activateAnalyzers("blade", true);
			Assert.Equal("WF_RC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN", WFAnalyserResultsCode.GetValueName(lCore.update("blade")[0]));
			Assert.Equal(2, lCore.update("claws blade").Count);

			lCore.removeAnalyzers("claws");
			Assert.Equal(1, lClaws.mCleared);
			Assert.Single(lCore.update("claws blade"));
			lCore.clear();
			Assert.Equal(1, lBlade.mCleared);
			Assert.Empty(lCore.update("claws blade"));
		}
	}
}
