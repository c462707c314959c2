/*
 * Feeds raw billons into the main chain element and tracks which product cuts each one should
 * receive. Validated actions switch the provision between none, standard and recycling, set two
 * indicators to match, and add or remove product types in the available-cut list. On each update,
 * while a provision is chosen and the main element has room, one billon is supplied: freshly
 * produced by the factory in standard mode, or taken from the recycle element's processed billons
 * in recycling mode. Each supplied billon gets one pending cut per available product type, and its
 * type and diameter are recorded as the last optimization.
 */
using System.Collections.Generic;

using Factory.Application;
using Factory.Exercise.Canter.Element;

using Quarevo.Logger;
using Quarevo.Tools;

namespace Factory.Exercise.Canter.ProvisionController
{
    /// <summary>
    /// Each gate class below pairs one provision or product action with a check that accepts it for
    /// any value, sender and tool.
    /// </summary>
    public static class WFCouldPerform_ACT_SELECT_PROVISION_RECYCLING 
    { 
        public static WFAction C_ACTION = WFAction.ACT_SELECT_PROVISION_RECYCLING;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SELECT_PROVISION_STANDARD 
    { 
        public static WFAction C_ACTION = WFAction.ACT_SELECT_PROVISION_STANDARD;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SELECT_PROVISION_NONE 
    { 
        public static WFAction C_ACTION = WFAction.ACT_SELECT_PROVISION_NONE;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_ENABLE_PRODUCT_1 
    { 
        public static WFAction C_ACTION = WFAction.ACT_ENABLE_PRODUCT_1;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_ENABLE_PRODUCT_2 
    { 
        public static WFAction C_ACTION = WFAction.ACT_ENABLE_PRODUCT_2;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_ENABLE_PRODUCT_3 
    { 
        public static WFAction C_ACTION = WFAction.ACT_ENABLE_PRODUCT_3;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_DISABLE_PRODUCT_1 
    { 
        public static WFAction C_ACTION = WFAction.ACT_DISABLE_PRODUCT_1;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_DISABLE_PRODUCT_2 
    { 
        public static WFAction C_ACTION = WFAction.ACT_DISABLE_PRODUCT_2;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_DISABLE_PRODUCT_3 
    { 
        public static WFAction C_ACTION = WFAction.ACT_DISABLE_PRODUCT_3;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public class WFProvisionController : WFExerciseAController<WFCanterTool>
    {
        /// <summary>
        /// Starts at PS_NONE, so nothing is supplied until a select action arrives.
        /// </summary>
        protected WFProvisionState                  mProvisionState;
        /// <summary>
        /// Looked up once in the constructor; if the tool has no element for the select action this
        /// is null and update supplies nothing.
        /// </summary>
        protected WFICanterChainElement             mMainElement;
        /// <summary>
        /// May be null; recycling mode then supplies nothing.
        /// </summary>
        protected WFICanterChainElement             mRecycleElement;
        protected WFCanterBillonFactory             mBillonFactory;
        /// <summary>
        /// Both indicators start off, and onValidatedEventImpl keeps at most one of them on.
        /// </summary>
        protected WFProvisionStandardIndicator      mStandardIndicator;
        protected WFProvisionRecycleIndicator       mRecycleIndicator;

        // This should be used to disable a type of cut or enable it
        protected List<WFCanterBillonType>          mAvailableCutTypes;

        /// <summary>
        /// Empty until the first billon is supplied; returned by getLastOptimization.
        /// </summary>
        protected string                            mLastOptimization;

        public WFProvisionController(WFCanterTool pTool) : base(pTool)
        {
            mProvisionState         = WFProvisionState.PS_NONE;
            mAvailableCutTypes      = new List<WFCanterBillonType>();

            mBillonFactory          = new WFCanterBillonFactory();
            mStandardIndicator      = new WFProvisionStandardIndicator(false);
            mRecycleIndicator       = new WFProvisionRecycleIndicator(false);

            // The tool must have registered its elements before this controller is built,
            // otherwise both stay null.
            mMainElement            = mTool.getElement(WFAction.ACT_SELECT_MAIN_ELEMENT);
            mRecycleElement         = mTool.getElement(WFAction.ACT_SELECT_RECYCLE_ELEMENT);

            mLastOptimization       = string.Empty;

            // All three product types start enabled.
            mAvailableCutTypes.Add(WFCanterBillonType.CBT_PRODUCT_1);
            mAvailableCutTypes.Add(WFCanterBillonType.CBT_PRODUCT_2);
            mAvailableCutTypes.Add(WFCanterBillonType.CBT_PRODUCT_3);
        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // Each branch fires only when the action would change something: reselecting the
            // current provision, enabling a type already listed or disabling one not listed
            // matches no branch and does nothing.
            if (pAction == WFCouldPerform_ACT_SELECT_PROVISION_RECYCLING.C_ACTION && 
                mProvisionState != WFProvisionState.PS_RECYCLING)
            {
                MbLogger.LogInfo("Now using recycling provision");

                mProvisionState = WFProvisionState.PS_RECYCLING;

                // Recycling lights only the recycle indicator.
                mStandardIndicator.setState(false);
                mRecycleIndicator.setState(true);
            }
            else if (pAction == WFCouldPerform_ACT_SELECT_PROVISION_STANDARD.C_ACTION && 
                        mProvisionState != WFProvisionState.PS_STANDARD)
            {
                MbLogger.LogInfo("Now using standard provision");
                    
                mProvisionState = WFProvisionState.PS_STANDARD;

                mStandardIndicator.setState(true);
                mRecycleIndicator.setState(false);
            }
            else if (pAction == WFCouldPerform_ACT_SELECT_PROVISION_NONE.C_ACTION && 
                        mProvisionState != WFProvisionState.PS_NONE)
            {
                MbLogger.LogInfo("Now using none provision");

                mProvisionState = WFProvisionState.PS_NONE;
                
                // With no provision both indicators are off.
                mStandardIndicator.setState(false);
                mRecycleIndicator.setState(false);
            }
            else if(WFCouldPerform_ACT_ENABLE_PRODUCT_1.C_ACTION == pAction && !mAvailableCutTypes.Contains(WFCanterBillonType.CBT_PRODUCT_1))
            {
                mAvailableCutTypes.Add(WFCanterBillonType.CBT_PRODUCT_1);
            }
            else if(WFCouldPerform_ACT_ENABLE_PRODUCT_2.C_ACTION == pAction && !mAvailableCutTypes.Contains(WFCanterBillonType.CBT_PRODUCT_2))
            {
                mAvailableCutTypes.Add(WFCanterBillonType.CBT_PRODUCT_2);
            }
            else if(WFCouldPerform_ACT_ENABLE_PRODUCT_3.C_ACTION == pAction && !mAvailableCutTypes.Contains(WFCanterBillonType.CBT_PRODUCT_3))
            {
                mAvailableCutTypes.Add(WFCanterBillonType.CBT_PRODUCT_3);
            }
            else if(WFCouldPerform_ACT_DISABLE_PRODUCT_1.C_ACTION == pAction && mAvailableCutTypes.Contains(WFCanterBillonType.CBT_PRODUCT_1))
            {
                mAvailableCutTypes.Remove(WFCanterBillonType.CBT_PRODUCT_1);
            }
            else if(WFCouldPerform_ACT_DISABLE_PRODUCT_2.C_ACTION == pAction && mAvailableCutTypes.Contains(WFCanterBillonType.CBT_PRODUCT_2))
            {
                mAvailableCutTypes.Remove(WFCanterBillonType.CBT_PRODUCT_2);
            }
            else if(WFCouldPerform_ACT_DISABLE_PRODUCT_3.C_ACTION == pAction && mAvailableCutTypes.Contains(WFCanterBillonType.CBT_PRODUCT_3))
            {
                mAvailableCutTypes.Remove(WFCanterBillonType.CBT_PRODUCT_3);
            }
        }

        public override void update()
        {
            base.update();

            // Room in the main element is checked once per call, so at most one billon is supplied
            // per update.
            if (mProvisionState != WFProvisionState.PS_NONE && // Manage events only if there is a provision
                mMainElement != null && !mMainElement.isFull())
            {
                if(mProvisionState == WFProvisionState.PS_RECYCLING && mRecycleElement != null)
                {   
                    // Only provide billon if there is one to recycle
                    if(mRecycleElement.hasProcessedBillons())
                    {
                        // The new billon is built from the first processed billon's inner billon,
                        // and that processed entry is removed from the recycle element by its id
                        // before the copy is supplied.
                        WFCanterBillon lNewBillon = new WFCanterBillon(mRecycleElement.getProcessedBillons()[0].getBillon());
                        mRecycleElement.removeBillon(mRecycleElement.getProcessedBillons()[0].getId());
                        onProvidedBillon(lNewBillon);
                    }
                }
                else if(mProvisionState == WFProvisionState.PS_STANDARD)
                {
                    // The billon is handed to the main element before its random rotation of -180
                    // to 180 degrees is applied.
                    WFCanterBillon lNewBillon = mBillonFactory.produce();
                    onProvidedBillon(lNewBillon);
                    // Rotate it randomly
                    lNewBillon.rotate(MbRandom.Range(-180f, 180f));

                    MbLogger.LogInfo("Adding new billon of class " + lNewBillon);
                }
            }
        }

        protected void onProvidedBillon(WFCanterBillon pBillon)
        {
            // With all three types enabled each billon gets three pending cuts of count 1; with
            // none enabled it gets none.
            foreach(WFCanterBillonType lType in mAvailableCutTypes)
            {
                pBillon.addPendingCut(lType, 1);
            }

            // The type and diameter joined by an underscore, e.g. type T with diameter 40 gives
            // "T_40".
            mLastOptimization = "" + pBillon.getType() + "_" + pBillon.getDiameter();
            // Relies on mMainElement being non-null; update checks this before calling.
            mMainElement.addNewBillon(pBillon, WFCanterIncident.IC_NONE);
            // The pass is counted only after the billon is placed in the main element.
            pBillon.addPass();
        }

        public void destroyIndicators()
        {
            mStandardIndicator.destroy();
            mRecycleIndicator.destroy();
        }

        public string getLastOptimization()
        {
            return mLastOptimization;
        }
    }
}
