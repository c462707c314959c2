/*
 * Provides WFIController building blocks that route (action, value, sender) events: an aggregate
 * fans each event out to its children, a delegate lets a handler intercept events meant for a
 * wrapped controller, a dummy swallows them, and a modifier latches an on/off flag from two chosen
 * actions. Each is itself a WFIController, so they can be nested inside one another.
 */
using Factory.Com;
using System.Collections.Generic;

namespace Factory.Application
{
    #region Aggregate controller
    public class WFAggregateController : WFIController
    {
        protected List<WFIController> mControllers;

        public WFAggregateController()
        {
            mControllers = new List<WFIController>();
        }

        public void addController(WFIController pController)
        {
            mControllers.Add(pController);
        }

        /// <summary>
        /// Children are called in the order they were added; a controller added twice receives each
        /// event twice.
        /// </summary>
        public void onEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            foreach (WFIController lController in mControllers)
            {
                lController.onEvent(pAction, pValue, pSender);
            }
        }
    }
    #endregion Aggregate controller

    #region Delegate controller
    public class WFDelegateController : WFIController
    {
        public delegate void WFOnEventHandler(WFAction pAction,
                                              float pValue,
                                              WFEventSender pSender,
                                              WFIController pController);

        protected WFOnEventHandler mOnEvent;
        protected WFIController mController;

        public WFDelegateController(WFOnEventHandler pHandler, WFIController pController)
        {
            mOnEvent = pHandler;
            mController = pController;
        }

        /// <summary>
        /// When a handler is set it replaces forwarding entirely and receives the wrapped
        /// controller, so it decides whether to pass the event on; without a handler the event goes
        /// straight to mController.
        /// </summary>
        public void onEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (mOnEvent != null)
            {
                mOnEvent(pAction, pValue, pSender, mController);
            }
            else
            {
                mController.onEvent(pAction, pValue, pSender);
            }
        }
    }
    #endregion Delegate controller

    #region Dummy controller
    public class WFDummyController : WFIController
    {
        public WFDummyController() { }

        public void onEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
        }
    }
    #endregion Dummy controller

    public class WFModifierController : WFIController
    {
        protected bool mOn;
        protected WFAction mOnAction;
        protected WFAction mOffAction;

        public WFModifierController(WFAction pOnAction, WFAction pOffAction)
        {
            mOnAction = pOnAction;
            mOffAction = pOffAction;
        }

        public bool IsOn()
        {
            return mOn;
        }

        /// <summary>
        /// The on action is tested first, so if both actions are the same the flag can only be set;
        /// pValue and pSender are ignored, and mOn starts false.
        /// </summary>
        public void onEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (mOnAction == pAction)
            {
                mOn = true;
            }
            else if (mOffAction == pAction)
            {
                mOn = false;
            }
        }
    }
}
