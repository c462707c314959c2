/*
 * Builds the payload of message 201, a snapshot of the canter chain for the UI. For each
 * configured station element, it finds the live chain element keyed by that element's select
 * action. It writes capacity, billon count, selection, the enter and leave cell states and a list
 * of billon positions and ids. When the live element is null, the same keys are filled with random
 * values instead. While walking the live billons it sums their pending cuts per product. The
 * message ends with the given target and produced quantities, those left sums and the optimization
 * text.
 */
using System.Collections.Generic;
using Factory.Application;
using Factory.Exercise.Canter.Element;
using Quarevo.Tools;
using UnityEngine;

namespace Factory.Exercise.Canter
{
  public static class EX_MSG_TO_UI_UPDATE_CANTER
  {
    public static readonly int ID = 201;

    public static JSONNode BuildData(
      WFSimulatorStationCanter pStation,
      Dictionary<WFAction, WFICanterChainElement> pElements,
      int pP1Quantity, int pP1ProducedQuantity,
      int pP2Quantity, int pP2ProducedQuantity,
      int pP3Quantity, int pP3ProducedQuantity,
      string pOptimization)
    {
      JSONClass message = new JSONClass();

      JSONArray elementsList;
      JSONClass element;
      JSONClass processedBillonsList;
      JSONClass billonInList;

      elementsList = new JSONArray();
      // Left quantities are summed over every live element's listed billons and sent as P1L, P2L
      // and P3L.
      int p1LeftQuantity = 0;
      int p2LeftQuantity = 0;
      int p3LeftQuantity = 0;

      // Create the data for each element
      // from configuration elements
      foreach (WFSimulatorStationCanterElement elt in pStation.getElements())
      {
        element = new JSONClass();
        // The Dictionary indexer throws on a missing key, so the null branch below runs only when
        // the action is present but mapped to null.
        WFICanterChainElement chainElt = pElements[elt.getSelectAction()];
        if (chainElt == null)
        {
          element.Add("SELECT_ACT", new JSONData(elt.getSelectAction().ToString()));
          element.Add("TYPE", new JSONData(elt.getElementType().AssemblyQualifiedName));
          element.Add("CAPACITY", new JSONData(elt.getMaxProductCount()));
          element.Add("COUNT", new JSONData(MbRandom.Range(1, elt.getMaxProductCount())));
          element.Add("SELECTED", new JSONData(MbRandom.Range(0, 1) == 0));
          element.Add("ENTER_CELL", new JSONData(MbRandom.Range(0, 1) == 0 ? WFCanterElementCellsState.CECS_ON.ToString() : WFCanterElementCellsState.CECS_TROUBLE_ALERT.ToString()));
          element.Add("LEAVE_CELL", new JSONData(MbRandom.Range(0, 1) == 0 ? WFCanterElementCellsState.CECS_OFF.ToString() : WFCanterElementCellsState.CECS_TROUBLE.ToString()));

          // The placeholder list has one entry per capacity slot, with the slot index as id and a
          // random position.
          processedBillonsList = new JSONClass();
          for(int i = 0; i < elt.getMaxProductCount(); i++)
          {
            billonInList = new JSONClass();
            billonInList.Add("BILLON_POS", new JSONData(MbRandom.Range(0.0f, 1.0f)));
            billonInList.Add("BILLON_ID", new JSONData(i));
            processedBillonsList.Add(billonInList);
          }
          element.Add("BILLONS", processedBillonsList);
        }
        else
        {
          element.Add("SELECT_ACT", new JSONData(elt.getSelectAction().ToString()));
          element.Add("TYPE", new JSONData(elt.getElementType().AssemblyQualifiedName));
          element.Add("CAPACITY", new JSONData(chainElt.getConfiguration().getMaxProductCount()));
          element.Add("COUNT", new JSONData(chainElt.getBillonsCount()));
          element.Add("SELECTED", new JSONData(chainElt.isSelected()));
          element.Add("ENTER_CELL", new JSONData(chainElt.getCells().getEnterCellState().ToString()));
          element.Add("LEAVE_CELL", new JSONData(chainElt.getCells().getLeaveCellState().ToString()));

          processedBillonsList = new JSONClass();
          // Billons still being processed come first in the list; each adds its pending cuts to
          // the left totals.
          foreach(WFCanterProcessedBillon processingBillon in chainElt.getProcessingBillons())
          {
            billonInList = new JSONClass();
            processedBillonsList.Add(billonInList);
            // A billon in error animation has its reported position capped at 0.7, so the UI never
            // shows it past that point even if its animation runs further.
            if(processingBillon.isErrorAnimation())
            {
              billonInList.Add("BILLON_POS", new JSONData(Mathf.Min(processingBillon.getAnimation().getPosition(), 0.7f)));
              billonInList.Add("BILLON_ID", new JSONData(processingBillon.getId()));
            }
            else
            {
              billonInList.Add("BILLON_POS", new JSONData(processingBillon.getAnimation().getPosition()));
              billonInList.Add("BILLON_ID", new JSONData(processingBillon.getId()));
            }
            p1LeftQuantity += processingBillon.getBillon().getPendingCut(WFCanterBillonType.CBT_PRODUCT_1);
            p2LeftQuantity += processingBillon.getBillon().getPendingCut(WFCanterBillonType.CBT_PRODUCT_2);
            p3LeftQuantity += processingBillon.getBillon().getPendingCut(WFCanterBillonType.CBT_PRODUCT_3);
          }
          // The break means at most one processed billon, the first one, is listed and counted per
          // element.
          foreach(WFCanterProcessedBillon processedBillon in chainElt.getProcessedBillons())
          {
            billonInList = new JSONClass();
            processedBillonsList.Add(billonInList);
            billonInList.Add("BILLON_POS", new JSONData(processedBillon.getAnimation().getPosition()));
            billonInList.Add("BILLON_ID", new JSONData(processedBillon.getId()));
            p1LeftQuantity += processedBillon.getBillon().getPendingCut(WFCanterBillonType.CBT_PRODUCT_1);
            p2LeftQuantity += processedBillon.getBillon().getPendingCut(WFCanterBillonType.CBT_PRODUCT_2);
            p3LeftQuantity += processedBillon.getBillon().getPendingCut(WFCanterBillonType.CBT_PRODUCT_3);
            break;
          }
          element.Add("BILLONS", processedBillonsList);

        }
        elementsList.Add(element);
      }
      // Element entries keep the order of pStation.getElements().
      message.Add("ELTS", elementsList);

      message.Add("P1Q", new JSONData(pP1Quantity));
      message.Add("P1P", new JSONData(pP1ProducedQuantity));
      message.Add("P1L", new JSONData(p1LeftQuantity));
      message.Add("P2Q", new JSONData(pP2Quantity));
      message.Add("P2P", new JSONData(pP2ProducedQuantity));
      message.Add("P2L", new JSONData(p2LeftQuantity));
      message.Add("P3Q", new JSONData(pP3Quantity));
      message.Add("P3P", new JSONData(pP3ProducedQuantity));
      message.Add("P3L", new JSONData(p3LeftQuantity));
      message.Add("OPT", new JSONData(pOptimization));

      return message;
    }
  }
}
