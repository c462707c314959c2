/*
 * Contract for one element of a canter chain that holds billons. It reports count, full and
 * selected state, accepts a billon together with an incident, and removes one by id. It lists
 * processed and processing billons, reports trouble and error, and drives screen, alert, update
 * and teardown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Factory.Exercise.Canter.Element
{
  public interface WFICanterChainElement
  {
    int getBillonsCount();
    bool isFull();
    bool isSelected();
    void stop();
    WFCanterElementCells getCells();
    bool addNewBillon(WFCanterBillon pBillon, WFCanterIncident pIncident);
    bool hasProcessedBillons();
    bool hasProcessingBillons();
    List<WFCanterProcessedBillon> getProcessedBillons();
    List<WFCanterProcessedBillon> getProcessingBillons();
    bool isInTrouble();
    bool isInError();
    bool isWaitingForReactionAfterTrouble();
    RenderTexture getScreenTexture();
    void setVisualAlert(bool pEnable);
    void update();
    Factory.Application.WFSimulatorStationCanterElement getConfiguration();
    bool removeBillon(long pBillonId);
    void destroy();
    void setScreenState(bool pPower);
  }
}
