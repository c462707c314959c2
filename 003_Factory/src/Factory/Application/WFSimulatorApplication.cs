/*
 * Builds the simulator program's state machine and context. There are three states, init,
 * wait-for-simulation and simulation, and the context is built from the simulator and common INI
 * files, in the same pattern as the interface application.
 */
using System.Collections.Generic;
using Quarevo.Application;
using Quarevo.Configuration;
using Quarevo.Device;
using Quarevo.StateMachine;
using Quarevo.Tools;
using Factory.StateMachine;
using Factory.License;
using Factory;

namespace Factory.Application
{
	/*
	 * WFSimulatorApplication
	 */
	public class WFSimulatorApplication : MbApplication<WFSimulatorContext, WFSimulatorStatesList>
	{
		/// <summary>
		/// Returns exactly three states. Init leads to waiting; waiting moves to SL_SIM once entry
		/// is confirmed, and SL_SIM returns to SL_WAIT_SIM when the exercise stops running.
		/// </summary>
		protected override List<MbStateAbstract<WFSimulatorContext, WFSimulatorStatesList>>  buildStates()
		{
			List<MbStateAbstract<WFSimulatorContext, WFSimulatorStatesList>> lStates = new List<MbStateAbstract<WFSimulatorContext, WFSimulatorStatesList>>();
			lStates.Add(new WFSimulatorStateInit());
			lStates.Add(new WFSimulatorStateWaitSim());
			lStates.Add(new WFSimulatorStateSim());

			return lStates;
		}
		
		protected override WFSimulatorContext		buildContext()
		{
			MbConfiguration lConfig = new MbConfiguration();
			// The simulator file is read first and the common file second. The simulator defaults
			// are registered after both loads, and the result is handed to WFSimulatorContext.
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_SIMU_CONFIG_FILE);
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_COMMON_CONFIG_FILE);
			WFConstants.RegisterDefaultSIMUConfigurationValues(lConfig);

			return new WFSimulatorContext(lConfig);
		}
	}
}
