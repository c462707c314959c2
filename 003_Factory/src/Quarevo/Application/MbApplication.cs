/*
 * Gives a game a skeleton in which the subclass supplies a context and a list of states, and the
 * base class owns the state machine that runs them. The constructor only builds an empty machine.
 * initialize builds the context and then registers the states. Each update passes the context to
 * the machine, and destroy runs the subclass hook, destroys the context, drops both references and
 * releases the logger singleton.
 */
using System.Collections.Generic;
using Quarevo.StateMachine;
using Quarevo.Logger;

namespace Quarevo.Application
{
    // Base class that should be used by games or non-computer engines that will use this core.
    // This is the abstract definition of an application. The definition of an application is mandatory in order to initialize it.
    // Use of this abstract class in order to develop a new application.
    // 1. Define your context if you need it (here : MyContext)
    // 2. Extend the application class using your context and an enum type for the state machine
    // 3. Override construct states
    // 4. Override construct context
    // 
    // Example : 
    // public enum MyStateMachineType {IS_INIT, IS_GAME, IS_END}
    // 
    // public class MyApplication : MbApplication<MyContext,MyStateMachineType>
    // {
    //        protected override List<Quarevo.StateMachine.MbStateAbstract<MyContext, MyStateMachineType>> buildStates()
    //        {
    //            List<Quarevo.StateMachine.MbStateAbstract<MyContext, MyStateMachineType>> lNewStates = new List<...>();
    //            // Add state to the list. NEVER add a same new equivalent state instance
    //            return lNewStates;
    //        }
    //        protected override MyContext buildContext()
    //        {
    //            return new MyContext();
    //        }
    // }   
    // 
    // Furthermore, the definition of the context inherits from the core definition. You only need to add the methods and variables that are needed by the game.
    // Example of the context :
    // 
    // public class MyContext : Quarevo.Application.MbContext
    // {
    //        // My variables and methods
    // }
    // 
    // Then, create the application with : MyApplication lApp = new MyApplication()
    // Initialize it with : lApp.initialize()
    // Update it :          lApp.update()   -> to call in an infinite loop
    // Destroy it with :    lApp.destroy()
    // After destroy, the application is in an undefined state. We don't guarantee that you can reinitialize it (at least, it needs to be cleaned)     
    public abstract class MbApplication<ContextType, StateIdType> : MbIApplication
        where ContextType : MbContext
    {
        /// <summary>
        /// Static, so every application instance shares it; it becomes true at the end of
        /// initialize and false again in destroy.
        /// </summary>
        public static bool IsRunning = false;

        protected MbStateMachine<ContextType, StateIdType>  mStateMachine;
        protected ContextType                               mContext;

        protected abstract List<MbStateAbstract<ContextType, StateIdType>>     buildStates();
        protected abstract ContextType                                          buildContext();
        
        protected MbApplication()
        {
            mStateMachine   = new MbStateMachine<ContextType, StateIdType>();
            MbLogger.LogInfo("Application built");
        }              

        /// <summary>
        /// Does nothing when mContext is already set, so repeated calls keep the first context and
        /// states in place.
        /// </summary>
        public void initialize()
        {
            // Already initialized if mContext != null
            if(mContext == null)
            {
                // The context is built before buildStates runs. addStates makes the first state of
                // the returned list the machine's initial state.
                MbLogger.LogInfo("Initializing application");

                // Build context
                mContext = buildContext();

                // Build and register all states
                mStateMachine.addStates(buildStates());

                IsRunning = true;

                MbLogger.LogInfo("Application initialization done");
            }          
        }        

        public void update()
        {
            // The first call after initialize only enters the initial state, with a null old
            // state. Later calls run the active state's update and perform any transition it
            // returns.
            mStateMachine.update(mContext);
            return;
        }

        public void destroy()
        {
            // The subclass hook runs first, while the context and the state machine are still
            // reachable.
            onDestroy();
            mContext.destroy();
            
            mStateMachine = null;
            mContext = null;

            IsRunning = false;
            MbLogger.LogInfo("Application destructed");
			// Drops the logger singleton; the next log call from any component builds a fresh
			// logger with default settings.
			MbLogger.Dispose();
        }

        public ContextType getContext()
        {
            return mContext;
        }

        protected virtual void onDestroy() {}
    }

    // Concrete class that the developer has to inherit for defining a context for a specific application.
    public class MbContext
    {
        public MbContext()
        {
            MbLogger.LogInfo("Application context built");

        }
        /// <summary>
        /// Returns the shared logger, creating a new one if it was disposed.
        /// </summary>
        public MbLogger getLogger()
        {
            return MbLogger.Get();
        }
        public long getExecutionTime()
        {
            return MbUtilities.GetExecutionTime();
        }

        /// <summary>
        /// Called by MbApplication.destroy after onDestroy; override it to release what the derived
        /// context holds.
        /// </summary>
        public virtual void destroy() {}
    }
}
