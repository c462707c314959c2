using Factory.Application;
using Quarevo.Logger;
using Quarevo.Rendering;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Factory.Exercise.Canter.Element
{
    /// <summary>
    /// Base class for the elements of the canter chain.
    /// </summary>
    public abstract class WFCanterChainElement : WFExerciseAController<WFCanterTool>, WFICanterChainElement
    {
        /// <summary>
        /// This offset is multiplied by the element count, so element 3 is placed at (0, -15, 0).
        /// </summary>
        protected static Vector3 C_DEFAULT_POS = new Vector3(0, -5, 0); // hard-coded offset that moves the element out of the simulator's view
        protected static string C_OK_PT = "ptOK";
        protected static string C_NO_RETURN_PT = "ptNoReturn";
        protected static string C_CONVEYOR_OBJECT = "conveyor";
        /// <summary>
        /// This is the automatic speed. Manual moves scale it by the input value.
        /// </summary>
        protected static float C_CONVEYOR_SPEED = 0.2f;
        protected static float C_ANIM_SPEED_COR = 1.05f; // do not understand why without this adjustment the animation doesn't finish within the conveyor

        /// <summary>
        /// The count runs from 1 to C_MAX_ELEMENTS_COUNT and is used both as the position
        /// multiplier and as the layer name.
        /// </summary>
        protected static int sBuiltElementsCount = 0;

        protected GameObject mRoot;
        protected WFCanterInSimScreen mScreen;
        protected WFCanterElementCells mCells;
        protected List<WFCanterProcessedBillon> mProcessingBillons;
        protected List<WFCanterProcessedBillon> mProcessedBillons;
        protected WFSimulatorStationCanterElement mConfiguration;
        protected MbPlane mOkPlane;
        protected MbPlane mNoReturnPlane;
        protected bool mSelected;
        protected float mConveyorSpeed;
        protected bool mManualMode;
        protected bool mIsInTrouble;
        protected bool mIsInError;
        /// <summary>
        /// This is set when an incident is raised. It is cleared by the trainee reactions: stopping
        /// while in trouble, cleaning cells, or turning off a screen that has an incident.
        /// </summary>
        protected bool mWaitingReaction;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pRoot">Root object.</param>
        /// <param name="pTool">Exercise tool referenc.</param>
        /// <param name="pData">Configuration object.</param>
        public WFCanterChainElement(GameObject pRoot, WFCanterTool pTool, WFSimulatorStationCanterElement pData) : base(pTool)
        {
            // The count wraps back to 1 after the maximum, so later elements reuse the positions
            // and layers of earlier ones.
            if (sBuiltElementsCount >= WFConstants.C_MAX_ELEMENTS_COUNT)
            {
                sBuiltElementsCount = 1;
            }
            else
            {
                sBuiltElementsCount++;
            }

            mRoot = pRoot;
            mConfiguration = pData;

            mScreen = new WFCanterInSimScreen(mRoot, pData.getOverlayFile(), pData.getScreenConfiguration());
            mCells = new WFCanterElementCells();

            mProcessingBillons = new List<WFCanterProcessedBillon>();
            mProcessedBillons = new List<WFCanterProcessedBillon>();

            // The two planes split the conveyor. A billon in front of ptOK is in trouble, and one
            // in front of ptNoReturn can no longer be recovered.
            mOkPlane = new MbPlane(Vector3.back, MbGameObjectTools.FindByName(C_OK_PT, mRoot).transform.position, 0.01f);
            mNoReturnPlane = new MbPlane(Vector3.back, MbGameObjectTools.FindByName(C_NO_RETURN_PT, mRoot).transform.position, 0.01f);

            mConveyorSpeed = 0;
            // Manual mode is set to true here only so that start(), called below, switches the
            // element to automatic at C_CONVEYOR_SPEED.
            mManualMode = true;

            // identify the element
            mRoot.name = mRoot.name + WFConstants.C_DEF_SEPARATOR + mConfiguration.getName();

            // put element in unsee-able place
            mRoot.transform.position = C_DEFAULT_POS * sBuiltElementsCount; // elements depth position must be offsetted to avoid lights problems

            // set layer to objects
            MbGameObjectTools.ApplyToComponent(delegate (Component pComponent)
            {
                // Layers named "1", "2" and so on must exist in the project. The cameras and
                // lights only render that one layer, which keeps the elements from seeing or
                // lighting each other.
                pComponent.gameObject.layer = LayerMask.NameToLayer(sBuiltElementsCount.ToString());

                if (pComponent is Light)
                {
                    (pComponent as Light).cullingMask = 1 << LayerMask.NameToLayer(sBuiltElementsCount.ToString());
                }
                else if (pComponent is Camera)
                {
                    (pComponent as Camera).cullingMask = 1 << LayerMask.NameToLayer(sBuiltElementsCount.ToString());
                }
            }, mRoot);

            installConveyorAnimation();

            start();

            // Screen 0 or below means the element starts without a screen link.
            if (mConfiguration.getScreen() > 0)
            {
                mTool.setScreenLink(mConfiguration.getScreen(), this);
            }
        }

        /// <summary>
        /// Returns the processing billons of the element.
        /// </summary>
        /// <returns></returns>
        public List<WFCanterProcessedBillon> getProcessingBillons()
        {
            return mProcessingBillons;
        }

        /// <summary>
        /// Returns the processed billons by the element.
        /// </summary>
        /// <returns></returns>
        public List<WFCanterProcessedBillon> getProcessedBillons()
        {
            return mProcessedBillons;
        }

        /// <summary>
        /// Returns the simulated screen of the element.
        /// </summary>
        /// <returns></returns>
        public WFCanterInSimScreen getInSimScreen()
        {
            return mScreen;
        }

        /// <summary>
        /// Returns the amount of processed and processing billons.
        /// </summary>
        /// <returns></returns>
        public int getBillonsCount()
        {
            return getProcessedBillons().Count + getProcessingBillons().Count;
        }

        /// <summary>
        /// Returns true if there is no room left for new billons.
        /// </summary>
        /// <returns></returns>
        public bool isFull()
        {
            return getBillonsCount() >= mConfiguration.getMaxProductCount();
        }

        /// <summary>
        /// Adds a new billon to the element. The incident takes place if the element could have it and it is not none.
        /// </summary>
        /// <param name="pBillon"></param>
        /// <param name="pIncident"></param>
        /// <returns>True if inserted.</returns>
        public bool addNewBillon(WFCanterBillon pBillon, WFCanterIncident pIncident)
        {
            if (!isFull())
            {
                bool lScreenIncident = false;
                bool lBillonIncident = false;
                bool lCellIncident = false;

                // The incident is only applied when the configuration allows it for this element.
                // Each composite incident value sets its billon, screen and cell flags through the
                // three switches below.
                if (mConfiguration.getCouldHaveIncident(pIncident) && pIncident != WFCanterIncident.IC_NONE)
                {
                    // Check parameters
                    switch (pIncident)
                    {
                        case WFCanterIncident.IC_BILLON:
                        case WFCanterIncident.IC_BILLON_SCREEN:
                        case WFCanterIncident.IC_BILLON_CELL:
                        case WFCanterIncident.IC_BILLON_CELL_SCREEN:
                            lBillonIncident = true;
                            break;
                    }

                    switch (pIncident)
                    {
                        case WFCanterIncident.IC_SCREEN:
                        case WFCanterIncident.IC_BILLON_SCREEN:
                        case WFCanterIncident.IC_CELL_SCREEN:
                        case WFCanterIncident.IC_BILLON_CELL_SCREEN:
                            lScreenIncident = true;
                            break;
                    }

                    switch (pIncident)
                    {
                        case WFCanterIncident.IC_CELL:
                        case WFCanterIncident.IC_CELL_SCREEN:
                        case WFCanterIncident.IC_BILLON_CELL:
                        case WFCanterIncident.IC_BILLON_CELL_SCREEN:
                            lCellIncident = true;
                            break;
                    }

                    // The trainee is now expected to react, for example by stopping the element,
                    // cleaning the cells or turning off the screen.
                    mWaitingReaction = true;
                }

                // Insert billon
                mProcessingBillons.Add(new WFCanterProcessedBillon(pBillon, getAnimationPattern(), lBillonIncident, mRoot));

                if (lScreenIncident)
                    getInSimScreen().setIncident(true);

                if (lCellIncident)
                    mCells.setIncident(true);

                return true;
            }
            else
            {
                MbLogger.LogError("The element " + mRoot.name + " is currently full");
                return false;
            }
        }

        /// <summary>
        /// Stops the element.
        /// </summary>
        public void stop()
        {
            // Stop only acts when the element is running automatically. Stopping while in trouble
            // counts as the expected reaction.
            if (!mManualMode)
            {
                mManualMode = true;

                setConveyorSpeed(0);

                if (isInTrouble())
                {
                    mWaitingReaction = false;
                }
            }
        }

        /// <summary>
        /// Starts the element.
        /// </summary>
        public void start()
        {
            // This has no effect if the element is already running automatically.
            if (mManualMode)
            {
                mManualMode = false;
                setConveyorSpeed(C_CONVEYOR_SPEED);
            }
        }

        /// <summary>
        /// True if the element is selected.
        /// </summary>
        /// <returns></returns>
        public bool isSelected()
        {
            return mSelected;
        }

        /// <summary>
        /// Sets the conveyor speed of the element.
        /// </summary>
        /// <param name="pSpeed"></param>
        public void setConveyorSpeed(float pSpeed)
        {
            mConveyorSpeed = pSpeed;
        }

        /// <summary>
        /// True if the element is currently moving.
        /// </summary>
        /// <returns></returns>
        public bool isMoving()
        {
            return mConveyorSpeed != 0;
        }

        /// <summary>
        /// Returns the handled cells.
        /// </summary>
        /// <returns></returns>
        public WFCanterElementCells getCells()
        {
            return mCells;
        }

        // Inherited from WFSimulatorUpdatable
        public override void update()
        {
            base.update();

            // check whether the element is still in trouble (or has just got into trouble)
            mIsInTrouble = getInSimScreen().hasIncident() || getCells().hasIncident();
            mIsInError = false;

            getCells().update(mProcessingBillons);

            foreach (WFCanterProcessedBillon lBillon in mProcessingBillons)
            {
                if (!mIsInTrouble)
                {
                    // Only error billons that have passed the OK plane put the element in trouble.
                    mIsInTrouble = lBillon.isErrorAnimation() && mOkPlane.getPointSide(lBillon.getPosition()) == MbPlane.MbSide.PS_FRONT;
                }

                if (!mIsInError)
                {
                    mIsInError = lBillon.isErrorAnimation() && mNoReturnPlane.getPointSide(lBillon.getPosition()) == MbPlane.MbSide.PS_FRONT;
                }

                if (isMoving())
                {
                    if (lBillon.isErrorAnimation())
                    {
                        // When running in reverse, an error billon only moves back while it is
                        // still recoverable. Once it is behind the OK plane, it is switched to a
                        // success animation at the same position.
                        if (mConveyorSpeed < 0)
                        {
                            // A billon past the no-return plane stays frozen when reversing.
                            if (mNoReturnPlane.getPointSide(lBillon.getPosition()) != MbPlane.MbSide.PS_FRONT)
                            {
                                lBillon.getAnimation().play(C_ANIM_SPEED_COR * mConveyorSpeed);
                                if (mOkPlane.getPointSide(lBillon.getPosition()) == MbPlane.MbSide.PS_BACK)
                                {
                                    lBillon.update(getAnimationPattern(), false, mRoot);
                                    MbLogger.LogInfo("A billon is no longer in trouble");
                                }
                            }
                        }
                        else
                        {
                            lBillon.getAnimation().play(C_ANIM_SPEED_COR * mConveyorSpeed);
                        }
                    }
                    else
                    {
                        lBillon.getAnimation().play(C_ANIM_SPEED_COR * mConveyorSpeed);

                        // Finished success billons are queued here for removal. Error billons
                        // never leave the processing list through this path.
                        if (!lBillon.isStillProcessed())
                        {
                            mProcessedBillons.Add(lBillon);
                        }
                    }
                }
                else
                {
                    lBillon.getAnimation().pause();
                }
            }

            // Removal happens after the loop because changing a List during foreach would throw.
            foreach (WFCanterProcessedBillon lBillon in mProcessedBillons)
            {
                mProcessingBillons.Remove(lBillon);
            }
        }

        // Inherited from WFExerciseAController
        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (pAction == WFAction.ACT_ANALOG_ELT_MOVE || pAction == WFAction.ACT_ANALOG_ELT_MOVE_INV)
            {
                if (mManualMode && mSelected)
                {
                    // For example, an input of 0.5 gives a speed of 0.1 forward, or -0.1 for the
                    // inverse move.
                    setConveyorSpeed((pAction == WFAction.ACT_ANALOG_ELT_MOVE) ? pValue * C_CONVEYOR_SPEED : -pValue * C_CONVEYOR_SPEED);
                }
            }
            else if (pAction == WFAction.ACT_STOP_CHAIN)
            {
                stop();
            }
            else if (pAction == WFAction.ACT_START_CHAIN)
            {
                start();
            }
            else if (pAction == WFAction.ACT_ELT_STOP)
            {
                if (mSelected)
                {
                    stop();
                }
            }
            else if (pAction == WFAction.ACT_ELT_START)
            {
                if (mSelected)
                {
                    start();
                }
            }
            else if (pAction == WFAction.ACT_SELECT_MAIN_ELEMENT || pAction == WFAction.ACT_SELECT_ELEMENT_1 ||
                 pAction == WFAction.ACT_SELECT_ELEMENT_2 || pAction == WFAction.ACT_SELECT_ELEMENT_3 ||
                 pAction == WFAction.ACT_SELECT_ELEMENT_4 || pAction == WFAction.ACT_SELECT_ELEMENT_5 ||
                 pAction == WFAction.ACT_SELECT_ELEMENT_6 || pAction == WFAction.ACT_SELECT_ELEMENT_7 ||
                 pAction == WFAction.ACT_SELECT_ELEMENT_8 || pAction == WFAction.ACT_SELECT_RECYCLE_ELEMENT)
            {
                // Every element receives every select action. Only the element whose configured
                // action matches becomes selected, and all the others deselect.
                if (pAction == mConfiguration.getSelectAction())
                {
                    mSelected = true;
                }
                else
                {
                    mSelected = false;
                }

                onSelectionStateChanged();
            }
            else if (pAction == WFAction.ACT_DISPLAY_ON_SCREEN_1)
            {
                if (mSelected)
                {
                    mTool.setScreenLink(1, this);
                }
            }
            else if (pAction == WFAction.ACT_DISPLAY_ON_SCREEN_2)
            {
                if (mSelected)
                {
                    mTool.setScreenLink(2, this);
                }
            }
            else if (pAction == WFAction.ACT_DISPLAY_ON_SCREEN_3)
            {
                if (mSelected)
                {
                    mTool.setScreenLink(3, this);
                }
            }
            else if (pAction == WFAction.ACT_DISPLAY_ON_SCREEN_4)
            {
                if (mSelected)
                {
                    mTool.setScreenLink(4, this);
                }
            }
            else if (pAction == WFAction.ACT_CLEAN_CELLS)
            {
                // Cleaning only counts as a reaction when the cells actually had an incident.
                if (mCells.hasIncident())
                {
                    mCells.setIncident(false);
                    mWaitingReaction = false;
                }
            }
        }

        /// <summary>
        /// turns Screen ON/OFF depending on the value passed
        /// </summary>
        /// <param name="pPower">True if power on. False if power off.</param>
        public void setScreenState(bool pPower)
        {
            // Powering off a screen that shows an incident counts as the trainee's reaction.
            if (getInSimScreen().hasIncident() && !pPower)
            {
                mWaitingReaction = false;
            }

            if (!pPower)
                getInSimScreen().turnOff();
            else
                getInSimScreen().turnOn();
        }

        /// <summary>
        /// Returns true if at least one processed billon is problematic.
        /// </summary>
        public bool isInTrouble()
        {
            return mIsInTrouble;
        }

        /// <summary>
        /// Returns true if there is at least one billon whose trouble the operator can no longer solve.
        /// </summary>
        public bool isInError()
        {
            return mIsInError;
        }

        /// <summary>
        /// True if in trouble and waiting for reaction.
        /// </summary>
        /// <returns></returns>
        public bool isWaitingForReactionAfterTrouble()
        {
            return isInTrouble() && mWaitingReaction;
        }

        /// <summary>
        /// Returns the render texture bound with the element or null if not any.
        /// </summary>
        /// <returns></returns>
        public RenderTexture getScreenTexture()
        {
            return getInSimScreen().getRenderTexture();
        }

        /// <summary>
        /// Enables and starts the visual alert on the relevant screen of the element.
        /// </summary>
        /// <param name="pEnable">True to enable. False to disable.</param>
        public void setVisualAlert(bool pEnable)
        {
            if (getCells().hasIncident())
            {
                getCells().setAlert(pEnable);
            }

            // The screen alert is only driven when neither the screen nor the cells hold an
            // incident.
            if (!getInSimScreen().hasIncident() && !getCells().hasIncident())
            {
                getInSimScreen().setAlert(pEnable);
            }
        }

        /// <summary>
        /// Returns a reference on the configuration object.
        /// </summary>
        /// <returns></returns>
        public WFSimulatorStationCanterElement getConfiguration()
        {
            return mConfiguration;
        }

        /// <summary>
        /// True if the element was stopped manually.
        /// </summary>
        /// <returns></returns>
        public bool isManuallyControlled()
        {
            return mManualMode;
        }

        /// <summary>
        /// True if the element has at least one item processed.
        /// </summary>
        /// <returns></returns>
        public bool hasProcessedBillons()
        {
            return mProcessedBillons.Count != 0;
        }

        /// <summary>
        /// True if the element has at least one item processing.
        /// </summary>
        /// <returns></returns>
        public bool hasProcessingBillons()
        {
            return getProcessingBillons().Count != 0;
        }

        /// <summary>
        /// Called when the selection state has changed.
        /// </summary>
        protected void onSelectionStateChanged()
        {
            // A deselected element in manual mode is halted, so it does not keep the last manual
            // speed.
            if (!mSelected && mManualMode)
            {
                mConveyorSpeed = 0;
            }
        }

        /// <summary>
        /// Funtion to remove a billon from the line
        /// </summary>
        /// <param name="pBillonId">The id of the billon to remove</param>
        public bool removeBillon(long pBillonId)
        {
            WFCanterProcessedBillon lBillon = null;
            bool lInProgressList = false;

            foreach (WFCanterProcessedBillon lPrBillon in mProcessingBillons)
            {
                if (lPrBillon.getId() == pBillonId)
                {
                    lBillon = lPrBillon;
                    lInProgressList = true;
                    break;
                }
            }

            if (lBillon == null)
            {
                foreach (WFCanterProcessedBillon lPbBillon in mProcessedBillons)
                {
                    if (lPbBillon.getId() == pBillonId)
                    {
                        lBillon = lPbBillon;
                        break;
                    }
                }
            }

            if (lBillon != null)
            {
                if (lInProgressList)
                    mProcessingBillons.Remove(lBillon);
                else
                    mProcessedBillons.Remove(lBillon);

                // Removing a billon that is past the point of no return while the element is in
                // error is recorded as a lost product.
                if (isInError() && lBillon.isErrorAnimation() && mNoReturnPlane.getPointSide(lBillon.getPosition()) == MbPlane.MbSide.PS_FRONT)
                {
                    mTool.addManipulationError(WFCouldPerformResultCode.CPRC_LOSE_PRODUCT);
                }

                lBillon.destroy();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Destroys the element.
        /// </summary>
        public void destroy()
        {
            MbGameObjectTools.Destroy(ref mRoot);
        }

        /// <summary>
        /// Compute the prefix of the animation files for the consumed billons.
        /// </summary>
        /// <returns>String prefix.</returns>
        protected string getAnimationPattern()
        {
           // The prefix is the part of the root name before the separator that the constructor
           // appended. The root name must not be changed in a way that removes the separator, or
           // the index becomes -1 and Substring throws.
           return mRoot.name.Substring(0, mRoot.name.IndexOf(WFConstants.C_DEF_SEPARATOR));
        }

        /// <summary>
        /// Launches the conveyor animation.
        /// </summary>
        protected virtual void installConveyorAnimation()
        {
            GameObject lObject = MbGameObjectTools.FindByName(C_CONVEYOR_OBJECT, mRoot);

            if (lObject != null)
            {
                // create delegate
                MbDelegateComponent.Add(lObject, "ConveyorAutoAnim")
                                             .setUpdateDelegate(delegate (MbDelegateComponent pThis)
                {
                    // The texture scrolls at the conveyor speed. At 0.2 and 60 frames per second
                    // it moves about 0.0033 per frame, and a negative speed scrolls it backwards.
                    Vector2 lOffset = lObject.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
                    lOffset.x += mConveyorSpeed * Time.deltaTime;
                    lObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", lOffset);
                });
            }
        }
    }
}
