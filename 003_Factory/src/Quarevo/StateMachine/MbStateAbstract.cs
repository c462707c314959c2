/*
 * Defines the base of the states run by MbStateMachine, each with an id fixed at construction. It
 * also defines two attributes that mark fields copied from one state to the next during a
 * transition.
 */
using System;
using Quarevo.Logger;

namespace Quarevo.StateMachine
{
    public abstract class MbStateAbstract<ContextType, StateIdType>
    {
        protected StateIdType mId;

        /// <summary>
        /// Returning default(StateIdType), which for an enum is its zero value, or the state's own
        /// id keeps this state active.
        /// </summary>
        public abstract StateIdType update(ContextType pContext);
        public abstract void        onEnter(ContextType pContext, MbStateAbstract<ContextType, StateIdType> pOldState);
        public abstract void        onLeave(ContextType pContext);
        
        protected MbStateAbstract(StateIdType pId)
        {
            mId = pId;
        }

        public StateIdType   getId() { return mId; }
    }

    // Field attributes that will be mapped to "private" field of new state
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class RequiredField : Attribute {} 
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class OptionalField : Attribute { }
}
