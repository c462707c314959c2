/*
 * Builds the interface program's state machine and context: one instance of each interface state
 * for the machine, and a context made from the GUI and common INI configuration files. buildStates
 * and buildContext are overrides, so the MbApplication base decides when each runs.
 */
using System.Collections.Generic;
using Quarevo.Configuration;
using Quarevo.Application;
using Quarevo.StateMachine;
using Factory.StateMachine;

namespace Factory.Application
{
	/*
	 * WFInterfaceApplication
	 */
	public class WFInterfaceApplication : MbApplication<WFInterfaceContext, WFInterfaceStatesList>
	{
		/// <summary>
		/// Creates each interface state once and returns the list. The list has one instance per
		/// state type, from init through the simulation and results flows to the admin, cursus,
		/// training path and show-off screens.
		/// </summary>
		protected override List<MbStateAbstract<WFInterfaceContext, WFInterfaceStatesList>>  buildStates()
		{
			List<MbStateAbstract<WFInterfaceContext, WFInterfaceStatesList>> lStates = new List<MbStateAbstract<WFInterfaceContext, WFInterfaceStatesList>>();
			lStates.Add(new WFInterfaceStateInit				());
			lStates.Add(new WFInterfaceStateSelectClass			());
			lStates.Add(new WFInterfaceStateSelectUser			());
			lStates.Add(new WFInterfaceStateLoginAdmin			()); 
			lStates.Add(new WFInterfaceStateSelectStation		());
			lStates.Add(new WFInterfaceStateSelectExercise		());
			lStates.Add(new WFInterfaceStateSimulation			());
			lStates.Add(new WFInterfaceStateEnterSimulation		());
			lStates.Add(new WFInterfaceStateResultsFail			());
			lStates.Add(new WFInterfaceStateResultsSuccess		());
			lStates.Add(new WFInterfaceStateSendResults			());
			lStates.Add(new WFInterfaceStateCursus		  ());
			lStates.Add(new WFInterfaceStateAdmin	  ());
			lStates.Add(new WFInterfaceStateTrainingPath());
			lStates.Add(new WFInterfaceStateCursusEnd());
			lStates.Add(new WFInterfaceStateShowOff						());

			return lStates;
		}
		
		protected override WFInterfaceContext		buildContext()
		{
			// The GUI file and then the common file are both loaded into this one configuration
			// object, in that order. The GUI defaults are registered only after both files have
			// been read. The filled object is then passed to the context, which reads its own
			// settings from it.
			MbConfiguration lConfig = new MbConfiguration();
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_GUI_CONFIG_FILE);
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_COMMON_CONFIG_FILE);
			WFConstants.RegisterDefaultGUIConfigurationValues(lConfig);

			return new WFInterfaceContext(lConfig);
		}
	}
}
