/*
 * Watches the recycle element of a canter tool and raises one CPRC_TOO_MANY_PASS manipulation
 * error when any billon it is processing has made three or more passes. The flag then stays set
 * until no such billon remains, so a later one triggers a new error. The result code is always
 * WF_RC_NOTHING.
 */
using Factory.Analyzer;
using Factory.Exercise.Canter.Element;
using Quarevo.Analyzer;
using Quarevo.Logger;

namespace Factory.Exercise.Canter
{
  public class WFTooManyPassAnalyzer : MbAAnalyzer<WFExerciseContext>
  {
    protected static readonly int C_MAX_PASS_COUNT = 3;

    protected WFCanterTool mTool;
    protected WFICanterChainElement mRecycleElement;
    protected bool mWarningSent;

    public WFTooManyPassAnalyzer(WFCanterTool pTool) : base(
        MbAnalyzerID.MAID_0,
        "WFTooManyPassAnalyzer"
      )
    {
      mTool = pTool;
      // The recycle element is fetched once at construction, so the tool must already hold it
      // then.
      mRecycleElement = mTool.getElement(Application.WFAction.ACT_SELECT_RECYCLE_ELEMENT);

      MbLogger.LogInfo("Created a WFTooManyPassAnalyzer");
    }

    protected override long updateImpl(WFExerciseContext pContext)
    {
      long ret = WFAnalyserResultsCode.WF_RC_NOTHING;
      bool isThereABillonWithTooManyPasses = false;

      foreach (WFCanterProcessedBillon processingBillon in mRecycleElement.getProcessingBillons())
      {
        if(processingBillon.getBillon().getPassCount() >= C_MAX_PASS_COUNT)
        {
          isThereABillonWithTooManyPasses = true;
          break;
        }
      }
      if(isThereABillonWithTooManyPasses && !mWarningSent)
      {
        mTool.addManipulationError(WFCouldPerformResultCode.CPRC_TOO_MANY_PASS);
        mWarningSent = true;
      }
      else if(!isThereABillonWithTooManyPasses && mWarningSent)
      {
        mWarningSent = false;
      }
      return ret;
    }
  }
}
