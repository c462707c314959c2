using Factory.Exercise.Canter.Element;
using Quarevo.Tools;

namespace Factory.Exercise.Canter
{
  /// <summary>
  /// Decides when a chain element should raise an incident. A budget of incidents is spread over
  /// the exercise duration: a new one may fire only after at least duration divided by (remaining +
  /// 1) has passed since the last. The element's configuration must accept incidents and the
  /// incident kind drawn.
  /// </summary>
  public class WFCanterIncidentGenerator
  {
    protected long mRandomAddTimeRangeMs;

    protected int mLeftIncidentsCount;
    protected long mLastIncidentTimeMs;
    protected long mMinTimeBetweenIncidentsMs;
    protected long mExerciseDurationS;

    public WFCanterIncidentGenerator()
    {
      mLastIncidentTimeMs = MbUtilities.GetExecutionTime();
      mMinTimeBetweenIncidentsMs = long.MaxValue;
      mExerciseDurationS = WFConstants.C_MAX_EXERCISE_DURATION_SECONDS;
      mRandomAddTimeRangeMs = 0;
      setIncidentCount(0);
    }

    /// <summary>
    /// Negative counts become 0. Both setters recompute the interval, so they can be called in
    /// either order.
    /// </summary>
    public void setIncidentCount(int pCount)
    {
      mLeftIncidentsCount = pCount > 0 ? pCount : 0; // prevents from negative values
      updateTimeBetweenIncident();
    }

    public void setMaxExerciseDuration(long pExerciseDurationS)
    {
      mExerciseDurationS = pExerciseDurationS;
      if (mExerciseDurationS > WFConstants.C_MAX_EXERCISE_DURATION_SECONDS)
      {
        mExerciseDurationS = WFConstants.C_MAX_EXERCISE_DURATION_SECONDS;
      }
      updateTimeBetweenIncident();
    }

    public WFCanterIncident getIncident(WFICanterChainElement pElement)
    {
      // Every condition must hold; otherwise IC_NONE is returned and nothing changes.
      if(hasSomeIncidentToThrow() && shouldWeThrowAnIncident() && pElement.getConfiguration().getCouldHaveIncident())
      {
        if (mRandomAddTimeRangeMs > 0)
        {
          mLastIncidentTimeMs = MbUtilities.GetExecutionTime() + (long)MbRandom.Range((float)-mRandomAddTimeRangeMs, (float)mRandomAddTimeRangeMs);
        }
        else
        {
          mLastIncidentTimeMs = MbUtilities.GetExecutionTime();
        }
        // The interval is not recomputed here; it keeps the value from the last setIncidentCount
        // or setMaxExerciseDuration call.
        mLeftIncidentsCount--;
        WFCanterIncident incident = getRandomIncident();
        // Draws again until the element's configuration accepts the kind, so the result always
        // suits pElement.
        while (pElement.getConfiguration().getCouldHaveIncident(incident) == false)
        {
          incident = getRandomIncident();
        }
        return incident;
      }
      return WFCanterIncident.IC_NONE;
    }

    /// <summary>
    /// A first draw above 70 gives a cell incident; otherwise a second draw above 70 gives a screen
    /// incident; otherwise the incident is a billon one.
    /// </summary>
    protected WFCanterIncident getRandomIncident()
    {
      WFCanterIncident type = WFCanterIncident.IC_BILLON;
      if (MbRandom.Range(0, 100) > 70)
      {
        type = WFCanterIncident.IC_CELL;
      }
      else if (MbRandom.Range(0, 100) > 70)
      {
        type = WFCanterIncident.IC_SCREEN;
      }
      return type;
    }


    protected void updateTimeBetweenIncident()
    {
      // For example, 600 s and 4 incidents give 600000 / 5 = 120000 ms between incidents.
      mMinTimeBetweenIncidentsMs = (1000 * mExerciseDurationS) / (mLeftIncidentsCount + 1);
    }

    protected bool hasSomeIncidentToThrow()
    {
      return mLeftIncidentsCount != 0;
    }

    protected bool shouldWeThrowAnIncident()
    {
      if(MbUtilities.GetExecutionTimeSince(mLastIncidentTimeMs) >= mMinTimeBetweenIncidentsMs)
      {
        return true;
      }
      return false;
    }
  }
}
