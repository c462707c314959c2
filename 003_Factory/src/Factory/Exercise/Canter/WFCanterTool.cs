/*
 * Runs the whole canter exercise: it builds one chain element per station element, keyed by that
 * element's select action, and owns the provision, screen and division controllers plus an
 * incident generator. Each onUpdate call advances the controllers, moves processed billons between
 * elements (cutting them, routing them down the chain, or counting and eating finished products at
 * dead ends), raises alerts on troubled elements, and sends a UI snapshot no more often than every
 * 50 ms. Product targets from setProductsQuantitiesToProduce drive both the return value of
 * onUpdate and the incident generator's maximum exercise duration.
 */
using System.Collections.Generic;

using UnityEngine;

using Factory.Application;
using Factory.Exercise.Canter.Element;
using Factory.Exercise.Canter.ProvisionControllerAutopilot;
using Factory.Exercise.Canter.ScreenController;
using Factory.Exercise.Canter.DivisionController;

using Quarevo;
using Quarevo.Sound;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Animations;

namespace Factory.Exercise.Canter
{    
    public class WFCanterTool : WFExerciseTool 
    {
        public static readonly string C_EXO_TOOL_NAME = "CANTER";

        protected static readonly string C_EXO_TOOL_PREFAB = Quarevo.MbConstants.C_RES_MODELS_FOLDER 
                                                           + "Canter/canter";

        protected static readonly string C_SCREEN_NAME = "screen";
        /// <summary>
        /// Milliseconds between UI snapshots; onUpdate sends one only when strictly more than this
        /// has passed.
        /// </summary>
        protected static readonly int C_MS_UPDATE_UI_RATE = 50;        
        protected static readonly string C_ALERT_SOUND = "alert";
        public static readonly string C_CUT_SOUND = "cut";
        /// <summary>
        /// Seconds per remaining product, used by updateMaxExerciseDuration.
        /// </summary>
        protected static readonly int C_PRODUCT_PROCESS_DURATION_S = 7;

        /// <summary>
        /// Keyed by each element's select action; getElement, routing in manageChain and
        /// removeProcessedBillon all look elements up by this key.
        /// </summary>
        protected Dictionary<WFAction, WFICanterChainElement> mElements;

        protected WFProvisionControllerAutopilot mProvisionController;
        protected WFScreenController mScreenController;
        protected WFDivisionController mDivisionController;
        protected WFCanterIncidentGenerator mIncidentGenerator;

        protected MbSoundManager mSoundManager;

        protected bool mVisualEcho;
        protected bool mSoundEcho;

        protected long mLastUIUpdateTime;

        /// <summary>
        /// Targets per product type; zero until setProductsQuantitiesToProduce is called, so until
        /// then onUpdate reports nothing left to produce while the counts are not negative.
        /// </summary>
        protected int mTargetP1;
        protected int mTargetP2;
        protected int mTargetP3;

        /// <summary>
        /// Products of each type currently sitting in a dead-end element, recomputed in
        /// manageChain; a type's produced total is current plus eaten.
        /// </summary>
        protected int mCurrentP1;
        protected int mCurrentP2;
        protected int mCurrentP3;

        /// <summary>
        /// Totals of products taken out by the eaters; only ever incremented here.
        /// </summary>
        protected int mCurrentEatenP1;
        protected int mCurrentEatenP2;
        protected int mCurrentEatenP3;

        protected WFCanterProductEater mP1Eater;
        protected WFCanterProductEater mP2Eater;
        protected WFCanterProductEater mP3Eater;

        /// <summary>
        /// A new empty list on each read.
        /// </summary>
        protected override List<WFBillonParameters.WFWoodType> CompatibleWoodTypes { get { return new List<WFBillonParameters.WFWoodType>(); } }

        public WFCanterTool(WFCutterType pCutterType, WFSimulatorStationCanter pStation, MbSoundManager pSoundManager) : base(C_EXO_TOOL_PREFAB, C_EXO_TOOL_NAME, pCutterType, pStation)
        {            
            // Starting point for the UI throttle, so the first snapshot waits one interval.
            mLastUIUpdateTime = MbUtilities.GetExecutionTime();
            mSoundManager = pSoundManager;
            mElements = new Dictionary<WFAction, WFICanterChainElement>();
            mIncidentGenerator = new WFCanterIncidentGenerator();

            mP1Eater = new WFCanterProductEater();
            mP2Eater = new WFCanterProductEater();
            mP3Eater = new WFCanterProductEater();

            // Each element is created by reflection from its configured type with this tool and
            // the station element as constructor arguments, so every such type needs a matching
            // constructor; a repeated select action makes Dictionary.Add throw.
            foreach(WFSimulatorStationCanterElement lElement in pStation.getElements())
            {
                mElements.Add(lElement.getSelectAction(), (WFICanterChainElement) System.Activator.CreateInstance(lElement.getElementType(), this, lElement));
            }

            // Controllers are built after mElements is filled, so element lookups they make
            // through this tool can find the elements.
            mProvisionController = new WFProvisionControllerAutopilot(this);
            mScreenController = new WFScreenController(this);
            mDivisionController = new WFDivisionController(this);
                                    
            // Both messages are only queued here, the device bindings first and the UI init
            // second.
            addMessageToSend(EX_MSG_UPDATE_DEVICE_BINDINGS.ID, EX_MSG_UPDATE_DEVICE_BINDINGS.BuildData(getStation().getDeviceBindings(),
                                                                                                            pStation.getJsonElements()));

            addMessageToSend(EX_MSG_TO_UI_INIT_CANTER.ID, EX_MSG_TO_UI_INIT_CANTER.BuildData(pStation));
        }

        public override bool onUpdate(Queue<string> pEvents)
        {
            base.onUpdate(pEvents);

            // Update controllers
            mProvisionController.update();
            mScreenController.update();
            mDivisionController.update();

            foreach(KeyValuePair<WFAction, WFICanterChainElement> lPair in mElements)
            {
                WFICanterChainElement lElement = lPair.Value;

                // Move billons from one element to another
                manageChain(lElement);

                // In case billon is in the way, beep
                if(lElement.isInTrouble())
                {
                    // A visual alert is set only with visual echo on, but is always cleared once
                    // the element is out of trouble.
                    if(mVisualEcho)
                    {
                        lElement.setVisualAlert(true);
                    }

                    if(mSoundEcho)
                    {
                        // With sound echo on, the alert sound plays on every update for every
                        // troubled element.
                        mSoundManager.getSound(C_ALERT_SOUND).play();
                    }
                }
                else
                {
                    lElement.setVisualAlert(false);
                }
            }            

            // Manage UI updates
            if(MbUtilities.GetExecutionTimeSince(mLastUIUpdateTime) > C_MS_UPDATE_UI_RATE)
            {
                // Each product figure sent is current plus eaten, the same total
                // getProducedQuantities returns.
                addMessageToSend(EX_MSG_TO_UI_UPDATE_CANTER.ID, EX_MSG_TO_UI_UPDATE_CANTER.BuildData(getStation() as WFSimulatorStationCanter, mElements, 
                                                                                                        mTargetP1, mCurrentP1 + mCurrentEatenP1,
                                                                                                        mTargetP2, mCurrentP2 + mCurrentEatenP2,    
                                                                                                        mTargetP3, mCurrentP3 + mCurrentEatenP3,
                                                                                                        mProvisionController.getLastOptimization()));

                mLastUIUpdateTime = MbUtilities.GetExecutionTime();
            }

            // True while any product type is below its target.
            return hasSomeProductsToProduce();
        }

        /// <summary>
        /// Handles one element's processed billons, then updates the element. At a dead end
        /// finished products are counted and some are eaten; elsewhere each billon with cuts left
        /// is cut into the out element and/or passed to the next, and a billon with no cuts left is
        /// dropped. Removals are collected and applied after the loop so the list being read is not
        /// changed during iteration.
        /// </summary>
        protected void manageChain(WFICanterChainElement pElement)
        {
            if(pElement.hasProcessedBillons())
            {
                // Used to avoid updating list being parsed
                List<WFCanterProcessedBillon> lProcessedBillonsToBeRemoved = new List<WFCanterProcessedBillon>();

                if(pElement.getConfiguration().isDeadEnd())
                {
                    // Eat all products
                    foreach (WFCanterProcessedBillon lProcessedBillon in pElement.getProcessedBillons())
                    {
                        if (lProcessedBillon.getBillon().getType() == WFCanterBillonType.CBT_PRODUCT_1)
                        {
                            // Set from the element's total billon count, all types included, less
                            // those already eaten in this update, each time a product of this type
                            // is met, then lowered by one if it is eaten. With 4 billons and this
                            // one eaten the count is 3, until the next matching billon resets it.
                            mCurrentP1 = pElement.getBillonsCount() - lProcessedBillonsToBeRemoved.Count;

                            // The eater decides whether this billon is taken out; an eaten billon
                            // is removed after the loop and counted in mCurrentEatenP1.
                            if(mP1Eater.shouldEat())
                            {
                                lProcessedBillonsToBeRemoved.Add(lProcessedBillon);
                                mCurrentEatenP1++;
                                mCurrentP1--;
                            }
                        }
                        else if (lProcessedBillon.getBillon().getType() == WFCanterBillonType.CBT_PRODUCT_2)
                        {
                            mCurrentP2 = pElement.getBillonsCount() - lProcessedBillonsToBeRemoved.Count;

                            if(mP2Eater.shouldEat())
                            {
                                lProcessedBillonsToBeRemoved.Add(lProcessedBillon);
                                mCurrentEatenP2++;
                                mCurrentP2--;
                            }
                        }
                        else if (lProcessedBillon.getBillon().getType() == WFCanterBillonType.CBT_PRODUCT_3)
                        {
                            mCurrentP3 = pElement.getBillonsCount() - lProcessedBillonsToBeRemoved.Count;

                            if(mP3Eater.shouldEat())
                            {
                                lProcessedBillonsToBeRemoved.Add(lProcessedBillon);
                                mCurrentEatenP3++;
                                mCurrentP3--;
                            }
                        }
                    }

                    // Remaining quantities change with the counts above, so the incident
                    // generator's duration limit is refreshed after each dead-end pass.
                    updateMaxExerciseDuration();
                }
                else
                {
                    // Copy actions
                    WFSimulatorStationCanterElement lConfiguration        = pElement.getConfiguration();
                    // A missing out or next element becomes null instead of throwing.
                    WFICanterChainElement           lOutElement           = mElements.ContainsKey(lConfiguration.getOutElementSelectAction())  ? mElements[lConfiguration.getOutElementSelectAction()]  : null;    
                    WFICanterChainElement           lNextElement          = mElements.ContainsKey(lConfiguration.getNextElementSelectAction()) ? mElements[lConfiguration.getNextElementSelectAction()] : null;        

                    foreach (WFCanterProcessedBillon lProcessedBillon in pElement.getProcessedBillons())
                    {
                        // Cut if there is some cut to do and if paths are not full
                        if(lProcessedBillon.hasMoreCut())
                        {
                            // With no next element the billon is left in place and only an error
                            // is logged, so it is met again on the next update.
                            if(lNextElement != null)
                            {
                                if(!lNextElement.isFull())
                                {
                                    // Cut in the out path if possible
                                    if(lOutElement != null && lProcessedBillon.isCutPossible(lConfiguration.getOutElementProductType()))
                                    {
                                        if(!lOutElement.isFull())
                                        {
                                            // The cut piece goes to the out element; if cuts
                                            // remain, the billon continues to the next element
                                            // retyped to the next product type.
                                            onBillonElementChange(lOutElement, lProcessedBillon.cut(lConfiguration.getOutElementProductType()));

                                            // If some cuts remain, send billon to the next element
                                            if(lProcessedBillon.hasMoreCut())
                                            {
                                                onBillonElementChange(lNextElement, new WFCanterBillon(lConfiguration.getNextElementProductType(), lProcessedBillon.getBillon()));
                                            }

                                            lProcessedBillonsToBeRemoved.Add(lProcessedBillon);
                                        }
                                        else
                                        {
                                            // A full out element stops every element and leaves
                                            // the billon in place to be retried on a later update.
                                            stopChain();
                                        }
                                    }
                                    else
                                    {
                                        // No out element, or this cut is not possible: the whole
                                        // billon goes on to the next element with the next product
                                        // type.
                                        onBillonElementChange(lNextElement, new WFCanterBillon(lConfiguration.getNextElementProductType(), lProcessedBillon.getBillon()));
                                        lProcessedBillonsToBeRemoved.Add(lProcessedBillon);
                                    }
                                }
                                else
                                {
                                    // A full next element also stops the whole chain; the billon
                                    // stays until there is room.
                                    stopChain();
                                }
                            }
                            else
                            {
                                MbLogger.LogError("The configuration of the canter chain is not valid");
                            }

                        }
                        else
                        { 
                            // A billon with no cuts left is dropped from this element without
                            // being sent anywhere.
                            lProcessedBillonsToBeRemoved.Add(lProcessedBillon);
                        }
                    }
                }

                foreach (WFCanterProcessedBillon lProcessedBillon in lProcessedBillonsToBeRemoved)
                {
                    pElement.removeBillon(lProcessedBillon.getId());
                }
            }

            // Update element (position of billons)
            pElement.update();
        }

        /// <summary>
        /// Each transfer asks the incident generator for an incident for the receiving element,
        /// unlike WFProvisionController, which adds with IC_NONE.
        /// </summary>
        protected void onBillonElementChange(WFICanterChainElement pElement, WFCanterBillon pBillon)
        {
            pElement.addNewBillon(pBillon, mIncidentGenerator.getIncident(pElement));
        }

        protected bool hasSomeProductsToProduce()
        {
            // Example: target 5 with 2 current and 2 eaten gives 4 < 5, so true.
            return (mCurrentP1 + mCurrentEatenP1 < mTargetP1) ||
                   (mCurrentP2 + mCurrentEatenP2 < mTargetP2) ||
                   (mCurrentP3 + mCurrentEatenP3 < mTargetP3);
        }

        /// <summary>
        /// Needs a non-null element that has a render texture, and a child named "screen" plus the
        /// number under the tool's object; each failure only logs a warning and changes nothing.
        /// </summary>
        public void setScreenLink(int pScreen, WFICanterChainElement pElement)
        {
            if(pElement != null)
            {
                RenderTexture lRenderTexture = pElement.getScreenTexture();

                if(lRenderTexture != null)
                {
                    GameObject lScreenObject = MbGameObjectTools.FindByName(C_SCREEN_NAME + pScreen, mObject);

                    if(lScreenObject != null)
                    {
                        // Remove old links with this screen
                        foreach(KeyValuePair<WFAction, WFICanterChainElement> lIterator in mElements)
                        {
                            // Every other element linked to this screen is unlinked with -1, so
                            // after the call only pElement is linked to it.
                            if(lIterator.Value != pElement && pScreen == lIterator.Value.getConfiguration().getScreen())
                            {
                                lIterator.Value.getConfiguration().setScreenLink(-1);
                            }
                        }

                        // Set the render texture of the component to the screen cooresponding to the desired Id
                        lScreenObject.GetComponent<Renderer>().material.mainTexture = lRenderTexture;
                        pElement.getConfiguration().setScreenLink(pScreen);
                    }
                    else
                    {
                        MbLogger.LogWarning("The requested screen " + pScreen + " is not available");
                    }
                }
                else
                {
                    MbLogger.LogWarning("The given render texture is invalid");
                }
            }    
            else
            {
                MbLogger.LogWarning("The given element is invalid");
            }            
        }

        public void removeProcessedBillon(WFAction pElementSelectAction, long pId)
        {
            MbLogger.LogInfo("Trying to remove billon of id " + pId + " in element " + pElementSelectAction);

            // An unknown select action is ignored without a log.
            if(mElements.ContainsKey(pElementSelectAction))
            {
                mElements[pElementSelectAction].removeBillon(pId);
            }
        }

        public void setIncidentCount(int pCount)
        {
            mIncidentGenerator.setIncidentCount(pCount);
        }

        public void setProductsQuantitiesToProduce(int p1Quantity, int p2Quantity, int p3Quantity)
        {
            mTargetP1 = p1Quantity;
            mTargetP2 = p2Quantity;
            mTargetP3 = p3Quantity;
        
            // Refreshes the incident generator's limit right away from the new targets.
            updateMaxExerciseDuration();
        }

        protected void updateMaxExerciseDuration()
        {
            int lP1Quantity;
            int lP2Quantity;
            int lP3Quantity;

            // Example: remaining 2, 1 and 0 sum to 3, less one gives 2, so the limit is 7 × 2 = 14
            // seconds; a sum of 0 stays 0.
            getToProduceQuantities(out lP1Quantity, out lP2Quantity, out lP3Quantity);
            
            // We substract a product, since we could only end with 3 last products producing 
            int lProductQuantity = lP1Quantity + lP2Quantity + lP3Quantity;

            if(lProductQuantity > 0)
            {
                --lProductQuantity;
            }
            else if(lProductQuantity < 0)
            {
                lProductQuantity = 0;
            }

            // Product process duration multiplied by the number of products that will be producted may be the max exercise duration
            mIncidentGenerator.setMaxExerciseDuration(C_PRODUCT_PROCESS_DURATION_S * lProductQuantity);
        }

        public void getToProduceQuantities(out int p1Quantity, out int p2Quantity, out int p3Quantity)
        {
            // Example: target 5 with 2 current and 4 eaten gives -1, clamped to 0 below.
            p1Quantity = mTargetP1 - (mCurrentP1 + mCurrentEatenP1);
            p2Quantity = mTargetP2 - (mCurrentP2 + mCurrentEatenP2);
            p3Quantity = mTargetP3 - (mCurrentP3 + mCurrentEatenP3);

            if(p1Quantity < 0) p1Quantity = 0;
            if(p2Quantity < 0) p2Quantity = 0;
            if(p3Quantity < 0) p3Quantity = 0;
        }

        public void getProducedQuantities(out int p1Quantity, out int p2Quantity, out int p3Quantity)
        {
            p1Quantity = mCurrentP1 + mCurrentEatenP1;
            p2Quantity = mCurrentP2 + mCurrentEatenP2;
            p3Quantity = mCurrentP3 + mCurrentEatenP3;
        }

        public int getTotalProducedQuantity()
        {
            return mCurrentP1 + mCurrentEatenP1 + mCurrentP2 + mCurrentEatenP2 + mCurrentP3 + mCurrentEatenP3;
        }

        public void setEchos(bool pVisual, bool pSound)
        {
            mVisualEcho = pVisual;
            mSoundEcho = pSound;
        }

        public Dictionary<WFAction, WFICanterChainElement> getElements()
        {
            return mElements;
        }

        public WFICanterChainElement getElement(WFAction pSelectAction)
        {
            if(mElements.ContainsKey(pSelectAction))
            {
                return mElements[pSelectAction];
            }

            return null;
        }

        public MbSoundManager getSoundManager()
        {
            return mSoundManager;
        }

        public MbAnimations getAnimations()
        {
            return mAnimations;
        }

        public WFProvisionControllerAutopilot getProvisionController()
        {
            return mProvisionController;
        }

        /// <summary>
        /// All three eaters receive the same level.
        /// </summary>
        public void setLevel(Quarevo.Vulcan.Object.MbExerciseLevel pLevel)
        {
            mP1Eater.setLevel(pLevel);
            mP2Eater.setLevel(pLevel);
            mP3Eater.setLevel(pLevel);
        }

        /// <summary>
        /// Stops every element, not only the one next to the full element.
        /// </summary>
        protected void stopChain()
        {
            foreach(KeyValuePair<WFAction, WFICanterChainElement> lIterator in mElements)
            {
                lIterator.Value.stop();
            }
        }
        
        protected override void assignCamera(Camera pCamera, float pFOV)
        {
            base.assignCamera(pCamera, pFOV);

            // hide the selection layer of each elements
            for (int i = 1; i <= WFConstants.C_MAX_ELEMENTS_COUNT; i++)
            {
                // Clears from the camera's culling mask each layer named "1" up to
                // C_MAX_ELEMENTS_COUNT, so this camera does not render those layers.
                pCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(i.ToString()));
            }
        }

        protected override void loadCabin(Transform pCamera, Vector3 pTarget)
        {
            base.loadCabin(pCamera, pTarget);

            // The cabin screens are parented to the camera, placed at its position and turned to
            // face pTarget; shadow receiving is turned off on every renderer in them.
            GameObject lCanterScreenObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(WFConstants.C_CABIN_SCREEN_PREFAB, "cabinScreens");

            lCanterScreenObject.transform.parent = pCamera;
            lCanterScreenObject.transform.position = pCamera.position;

            lCanterScreenObject.transform.LookAt(pTarget);

            MbGameObjectTools.ApplyToComponent<Renderer>((pComponent) => { pComponent.receiveShadows = false; }, lCanterScreenObject);
        }

        /// <summary>
        /// Elements are destroyed before the base teardown, and the provision controller's
        /// indicators last.
        /// </summary>
        public override void destroy()
        {
            // Destroys all object that might be in the chain
            foreach(KeyValuePair<WFAction, WFICanterChainElement> lIterator in mElements)
            {
                lIterator.Value.destroy();
            }

            base.destroy();

            mProvisionController.destroyIndicators();
        }
    }
}
