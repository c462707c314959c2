/*
 * Keeps a set of states keyed by id and drives the active one. The first state added becomes the
 * initial state, and the first update with at least one registered state enters it. After that,
 * each update calls the active state's update and switches to the id it returns. A switch calls
 * onLeave on the old state and copies its RequiredField and OptionalField fields into the new one.
 * It then calls onEnter on the new state with the old state as argument.
 */
using System;
using System.Collections.Generic;
using Quarevo.Logger;
using Quarevo.Tools;


namespace Quarevo.StateMachine
{
    // State machine, given a type of context, some states can be handled.
    // The machine is initialized with no states.
    // Example of a valid call : 
    //      MbStateMachine<MyApplicationContext,InitStateIdType> lMachine = new MbStateMachine<MyApplicationContext,InitStateIdType>();
    public class MbStateMachine<ContextType, StateIdType>
    {
        protected Dictionary<StateIdType, MbStateAbstract<ContextType, StateIdType>>    mStates;
        protected MbStateAbstract<ContextType, StateIdType>                             mActiveState;
        /// <summary>
        /// Set whenever a state is added to an empty dictionary, including after clear.
        /// </summary>
        protected MbStateAbstract<ContextType, StateIdType>                             mInitState;

        public MbStateMachine()
        {
            mActiveState    = null;
            mInitState      = null;
            mStates         = new Dictionary<StateIdType, MbStateAbstract<ContextType, StateIdType>>();

            MbLogger.LogInfo("State machine built");
        }

        // Update the state machine and change the active state if requested
        public void update(ContextType pContext)
        {
            if (mActiveState != null)
            {
                StateIdType lNextState = mActiveState.update(pContext);
                // The default id means "no change", so the enum member with value 0 can never be a
                // transition target. With { IS_INIT, IS_GAME, IS_END }, returning IS_INIT keeps
                // the current state.
                if (!object.Equals(lNextState, default(StateIdType)))
                {
                    if( !object.Equals( mActiveState.getId(), lNextState ) )
                    {
                        // For an unknown id, nextState returns false before calling onLeave, so
                        // the active state stays and runs again on the next update.
                        if (nextState(pContext, lNextState))
                        {
                            MbLogger.LogInfo("Changed active state to state " + mActiveState.getId());
                        }     
                        else
                        {
                            MbLogger.LogError("Error when changing from active state " + mActiveState.getId() + " to state " + lNextState );
                        }
                    }
                    else
                    {
                        MbLogger.LogInfo("Active state asked to change to itself. Can't");
                    }
                }
            }
            else if (mStates.Count != 0 )
            {
                // This call only enters the initial state; its update first runs on the next call.
                mActiveState = mInitState;
                mActiveState.onEnter(pContext, null);
            }
        }

        public void clear()
        {
            // mInitState is left as it is and is replaced when the next state is added to the
            // emptied dictionary.
            mStates.Clear();
            mActiveState = null;
        }
        public void addStates(List<MbStateAbstract<ContextType, StateIdType>> pStates)
        {
            foreach (MbStateAbstract<ContextType, StateIdType> lState in pStates)
            {
                addState(lState);
            }
        }

        public bool addState(MbStateAbstract<ContextType, StateIdType> pState)
        {
            if (pState != null)
            {
                // Ids must be unique; a second state with the same id is rejected and the first
                // registration stays.
                if( !mStates.ContainsKey(pState.getId()) )
                {
                    mStates.Add(pState.getId(), pState);
                    MbLogger.LogInfo("Added state " + pState.getId() + " to the list");
                    if (mStates.Count == 1)
                    {
                        mInitState = pState;
                    }
                    return true;             
                }
                MbLogger.LogError("Given state already added to the list (" + pState.getId() + ")");
                return false;
            }
            MbLogger.LogError("Given state is not valid");
            return false;
        }

        public bool removeState(StateIdType pStateId)
        {
            // Only the active state's id is refused; any other id, or any id before the first
            // update, can be removed.
            if( (mActiveState != null && !object.Equals(mActiveState.getId(), pStateId) ) || mActiveState == null )
            {
                if (mStates.Remove(pStateId))
                {
                    MbLogger.LogInfo("Removed state " + pStateId + " from the list");
                    return true;
                }
                MbLogger.LogInfo("Given state id is not valid");
                return false;
            }
            MbLogger.LogError("State is currently active and cannot be removed");
            return false;
        }

        public MbStateAbstract<ContextType, StateIdType> getActiveState()
        {
            return mActiveState;
        }

        protected bool nextState(ContextType pContext, StateIdType pNextStateId )
        {
            // copy previous state 
            MbStateAbstract<ContextType, StateIdType> lCurrentState = mActiveState;

            if (!mStates.ContainsKey(pNextStateId))
            {
                MbLogger.LogError("Given next state id is not valid");
                return false;
            }

            MbStateAbstract<ContextType, StateIdType> lNextState = mStates[pNextStateId];
            // The old state leaves first, and its marked fields are copied while both objects are
            // at hand, so onEnter sees them already filled. The true and false flags for required
            // and optional fields are interpreted by MbUtilities.CopyFieldsBetween.
            lCurrentState.onLeave(pContext);
            MbUtilities.CopyFieldsBetween(lCurrentState, lNextState, typeof(RequiredField), true);
            MbUtilities.CopyFieldsBetween(lCurrentState, lNextState, typeof(OptionalField), false);
            lNextState.onEnter(pContext, lCurrentState);
            // mActiveState changes only after onEnter returns, so during onEnter getActiveState
            // still returns the old state.
            mActiveState = lNextState;
            return true;
        }
    }
}
