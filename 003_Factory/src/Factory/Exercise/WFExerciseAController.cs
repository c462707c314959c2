/*
 * Generic controller that validates actions before forwarding them to its tool. The constructor
 * scans the assembly by reflection for validator classes, maps each action to a validator
 * delegate, and registers this controller with the tool's station for those actions. onEvent hands
 * events either to an autopilot hook or to checkAndSendIfValid. checkAndSendIfValid runs the
 * validator and, depending on the status, forwards the event (subclass first, then tool), records
 * a manipulation error, ignores it, or latches a blocking code. Two pieces of state are kept
 * between calls: the per-action error flags in mErrorsAction and the first blocking code in
 * mBlockingError.
 */
using Factory.Application;
using Quarevo.Application;
using Quarevo.Configuration;
using Quarevo.Device;
using Quarevo.Exercise;
using Quarevo.Tools;
using Quarevo.Vulcan;
using System;
using System.Collections.Generic;

using UnityEngine;
using Quarevo.Rendering;
using Quarevo.Logger;
using Factory.StateMachine;

namespace Factory.Exercise
{
    /// <summary>
    /// Delegate used to check if a pAction can be performed with the given dataToTest.
    /// </summary>
    /// <param name="pDataToCheck">Data to check if we could perform pAction</param>
    /// <param name="pSender">The one who sent this</param>
    /// <param name="pStation">Current station</param>
    /// <returns></returns>
    public delegate WFCouldPerformResult CouldPerformActionDelegate<T>(float pDataToCheck, WFEventSender pSender, T pStation);

    /// <summary>
    /// Abstract controller.
    /// </summary>
    /// <typeparam name="T">Tool of this controller.</typeparam>
    public abstract class WFExerciseAController<T> : WFIController where T : WFExerciseTool
    {
        /// <summary>
        /// When true, onEvent skips validation and calls autopilotOnEvent instead.
        /// </summary>
        protected bool mAutopilotOn;

        protected T mTool;

        // In order to get  method and action faster than a Dictionnary, 
        // the Delegate will directly call the method of the right class dynamically created
        protected Dictionary<WFAction, CouldPerformActionDelegate<T>> mActionsValidator;

        /// <summary>
        /// A validator class must start with this prefix and sit in the namespace of this
        /// controller's type or one of its base types. It must expose a public static CouldPerform
        /// method matching CouldPerformActionDelegate&lt;T&gt; and a public static C_ACTION field
        /// holding a WFAction.
        /// </summary>
        protected String C_VALIDATORS_CLASS_PATTERN = "WFCouldPerform_";
        protected String C_VALIDATORS_CHECK_METHOD = "CouldPerform";
        protected String C_VALIDATORS_ACTION_FIELD = "C_ACTION";

        /// <summary>
        /// Indexed by (int)WFAction and sized by the enum's value count, so every action value must
        /// fall between 0 and count-1.
        /// </summary>
        protected bool[] mErrorsAction;

        /// <summary>
        /// Holds the first blocking code seen. Nothing in this class clears it back to CPRC_NONE.
        /// </summary>
        protected WFCouldPerformResultCode mBlockingError;

        protected WFExerciseAController(T pTool)
        {
            mTool = pTool;
            mActionsValidator = new Dictionary<WFAction, CouldPerformActionDelegate<T>>();
            mErrorsAction = new bool[MbEnumTools.GetValuesCount<WFAction>()];
            mBlockingError = WFCouldPerformResultCode.CPRC_NONE;

            foreach (Type lClassType in System.Reflection.Assembly.GetExecutingAssembly().GetTypes())
            {
                // Retrieving CouldPerformAction<ActionName> classes
                // Check if lClassType is in the namespace of this controller type or of one of its base types
                Type lTypeToTest = GetType();
                // The loop climbs every base type up to System.Object. A controller whose base
                // type shares its namespace matches the same validator twice, and the second match
                // lands in the duplicate branch and logs an error.
                while (lTypeToTest != null)
                {
                    if (lClassType.Namespace == lTypeToTest.Namespace
                        && lClassType.Name.StartsWith(C_VALIDATORS_CLASS_PATTERN))
                    {
                        // Get el data
                        System.Reflection.MethodInfo lTestMethodInf = lClassType.GetMethod(C_VALIDATORS_CHECK_METHOD);
                        System.Reflection.FieldInfo lActionField = lClassType.GetField(C_VALIDATORS_ACTION_FIELD);

                        if (lTestMethodInf != null && lActionField != null)
                        {
                            // GetValue(null) reads the field as static.
                            WFAction lAction = (WFAction)lActionField.GetValue(null);
                            // CreateDelegate with a MethodInfo and no target binds a static
                            // method. It throws if the signature does not match the delegate.
                            CouldPerformActionDelegate<T> lTestMethod = (CouldPerformActionDelegate<T>)Delegate.CreateDelegate(typeof(CouldPerformActionDelegate<T>), lTestMethodInf);
                            // The first validator found for an action wins. Which one comes first
                            // depends on the order GetTypes returns, not on the depth in the class
                            // hierarchy.
                            if (mActionsValidator.ContainsKey(lAction) == false)
                            {
                                mActionsValidator.Add(lAction, lTestMethod);
                                // Station registration happens once per action, together with
                                // adding the validator.
                                mTool.getStation().registerController(this, lAction);
                            }
                            else
                            {
                                MbLogger.LogError("Adding multiple times action " + lAction + " to controller " + GetType() + ". Please check namespace hierarchy");
                            }
                        }
                    }
                    // Redo with base class type
                    lTypeToTest = lTypeToTest.BaseType;
                }
            }
        }

        public void enableAutopilot(bool pStatus)
        {
            mAutopilotOn = pStatus;
        }

        public bool isAutopilotEnabled()
        {
            return mAutopilotOn;
        }

        public virtual void update()
        {
        }

        public void onEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (!isAutopilotEnabled())
            {
                // Only this path counts errors, because pCountError defaults to false for other
                // callers.
                checkAndSendIfValid(pAction, pValue, pSender, true);
            }
            else
            {
                autopilotOnEvent(pAction, pValue, pSender);
            }
        }

        public virtual void autopilotOnEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // Nothing to do here
        }
 
        protected abstract void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender);

        /// <summary>
        /// Returns true only for a validated action. Rejected, ignored, blocking and unknown
        /// actions all return false.
        /// </summary>
        protected bool checkAndSendIfValid(WFAction pAction, float pValue, WFEventSender pSender, bool pCountError = false)
        {
            if (mActionsValidator.ContainsKey(pAction))
            {
                // Get action, exercise.
                WFCouldPerformResult lResult = mActionsValidator[pAction](pValue, pSender, mTool);
                // The subclass handler runs before the tool's handler, then the action's error
                // flag is cleared.
                if (lResult.getStatus() == WFCheckResultValidity.CRV_VALIDATED)
                {
                    // Send event
                    onValidatedEventImpl(pAction, pValue, pSender);
                    mTool.onValidatedEvent(pAction, pValue, pSender);

                    // Reset action error flags
                    mErrorsAction[(int)pAction] = false;
                    return true;
                } 
                else if (lResult.getStatus() == WFCheckResultValidity.CRV_REJECTED)
                {
                    // Add error only once per action
                    if (pCountError)
                    {
                        // Example: an analog rejection adds an error and raises the flag, so a
                        // second analog rejection adds nothing until a validation clears the flag.
                        // Non-analog rejections never raise the flag, so each one adds an error
                        // unless an earlier analog rejection already raised it.
                        if (!mErrorsAction[(int)pAction])
                        {
                            mTool.addManipulationError(lResult.getResultCode());
                        }
                        if (lResult.isFromAnalog())
                        {
                            mErrorsAction[(int)pAction] = true;
                        }
                    }
                }
                else if (lResult.getStatus() == WFCheckResultValidity.CRV_IGNORED)
                {
                    // Ignoring
                }
                else if (lResult.getStatus() == WFCheckResultValidity.CRV_BLOCKING)
                {
                    // Later blocking results cannot replace the first stored code.
                    if (pCountError && !hasBlockingResultCode())
                    {
                        mBlockingError = lResult.getResultCode();
                    }
                }
            }
            else
            {
                // An action with no registered validator is logged and treated as not performed.
                MbLogger.LogError("Action " + pAction + " not found");
            }
            return false;
        }

        public bool hasBlockingResultCode()
        {
            return mBlockingError != WFCouldPerformResultCode.CPRC_NONE;
        }

        public WFCouldPerformResultCode getBlockingResultCode()
        {
            return mBlockingError;
        }
    }
}
