/*
 * Tracks the enter and leave light cells of one chain element. Each update turns a cell on when a
 * billon's animation position is near its start (up to 0.2) or near its end (from 0.8), and off
 * otherwise. Trouble and alert states, set through setIncident and setAlert, override this and
 * persist across updates until the incident is cleared.
 */
using System.Collections.Generic;
using Factory.Exercise.Canter.Element;
using Quarevo.Tools;

namespace Factory.Exercise.Canter
{
  public class WFCanterElementCells
  {
    protected static readonly float C_ENTER_CELL_ANIM_THRESHOLD = 0.2f;
    protected static readonly float C_LEAVE_CELL_ANIM_THRESHOLD = 0.8f;

    protected WFCanterElementCellsState mEnterCellState;
    protected WFCanterElementCellsState mLeaveCellState;
    protected bool mIncidentState;

    public WFCanterElementCells()
    {
      mEnterCellState = WFCanterElementCellsState.CECS_OFF;
      mLeaveCellState = WFCanterElementCellsState.CECS_OFF;
    }

    /// <summary>
    /// Only a change of state acts. Enabling puts one cell, picked at random, in trouble. Disabling
    /// returns both cells to off, alert included.
    /// </summary>
    public void setIncident(bool pEnable)
    {
      if(pEnable != mIncidentState)
      {
        mIncidentState = pEnable;

        if(mIncidentState)
        {
          // chose randomly between the enter and the leave
          if(MbRandom.Range(0, 100) > 50)
          {
            mEnterCellState = WFCanterElementCellsState.CECS_TROUBLE;
          }
          else
          {
            mLeaveCellState = WFCanterElementCellsState.CECS_TROUBLE;
          }
        }
        else
        {
          mEnterCellState = WFCanterElementCellsState.CECS_OFF;
          mLeaveCellState = WFCanterElementCellsState.CECS_OFF;
        }
      }
    }

    public bool hasIncident()
    {
      return mIncidentState;
    }

    /// <summary>
    /// Toggles between trouble and trouble-alert only on cells already in trouble; cells that are
    /// on or off are untouched.
    /// </summary>
    public void setAlert(bool pEnable)
    {
      if(pEnable)
      {
        if(mEnterCellState == WFCanterElementCellsState.CECS_TROUBLE)
        {
          mEnterCellState = WFCanterElementCellsState.CECS_TROUBLE_ALERT;
        }
        if(mLeaveCellState == WFCanterElementCellsState.CECS_TROUBLE)
        {
          mLeaveCellState = WFCanterElementCellsState.CECS_TROUBLE_ALERT;
        }
      }
      else
      {
        if (mEnterCellState == WFCanterElementCellsState.CECS_TROUBLE_ALERT)
        {
          mEnterCellState = WFCanterElementCellsState.CECS_TROUBLE;
        }
        if (mLeaveCellState == WFCanterElementCellsState.CECS_TROUBLE_ALERT)
        {
          mLeaveCellState = WFCanterElementCellsState.CECS_TROUBLE;
        }
      }
    }

    /// <summary>
    /// Non-trouble cells are first reset to off, so a cell stays on only while some processing
    /// billon is inside its threshold; an empty list leaves them off.
    /// </summary>
    public void update(List<WFCanterProcessedBillon> pProcessingBillons)
    {
      if(mEnterCellState != WFCanterElementCellsState.CECS_TROUBLE && mEnterCellState != WFCanterElementCellsState.CECS_TROUBLE_ALERT)
      {
        mEnterCellState = WFCanterElementCellsState.CECS_OFF;
      }
      if (mLeaveCellState != WFCanterElementCellsState.CECS_TROUBLE && mLeaveCellState != WFCanterElementCellsState.CECS_TROUBLE_ALERT)
      {
        mLeaveCellState = WFCanterElementCellsState.CECS_OFF;
      }
      foreach (WFCanterProcessedBillon billon in pProcessingBillons)
      {
        if (mEnterCellState != WFCanterElementCellsState.CECS_TROUBLE && mEnterCellState != WFCanterElementCellsState.CECS_TROUBLE_ALERT && billon.getAnimation().getPosition() <= C_ENTER_CELL_ANIM_THRESHOLD)
        {
          mEnterCellState = WFCanterElementCellsState.CECS_ON;
        }
        if (mLeaveCellState != WFCanterElementCellsState.CECS_TROUBLE && mLeaveCellState != WFCanterElementCellsState.CECS_TROUBLE_ALERT && billon.getAnimation().getPosition() >= C_LEAVE_CELL_ANIM_THRESHOLD)
        {
          mLeaveCellState = WFCanterElementCellsState.CECS_ON;
        }
      }
    }

    public WFCanterElementCellsState getEnterCellState()
    {
      return mEnterCellState;
    }
    public WFCanterElementCellsState getLeaveCellState()
    {
      return mLeaveCellState;
    }
  }
}
