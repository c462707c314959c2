/*
 * Initial simulator state. On entry it starts the network connection, sets the standby status and
 * exits the application unless the license decodes as DR_OK. Each update then waits for the link
 * to report connected and moves to SL_WAIT_SIM.
 */
using Factory.Application;
using Quarevo.License;
using Quarevo.Logger;
using Quarevo.NetworkLink;

namespace Factory.StateMachine
{
    public class WFSimulatorStateInit : WFSimulatorStateAdapter
    {
        public WFSimulatorStateInit()
            : base(WFSimulatorStatesList.SL_INIT)
        {

        }

        protected override WFSimulatorStatesList updateImpl(WFSimulatorContext pContext)
        {
            // Returns SL_NONE on every frame until the link status reaches NLS_CONNECTED.
            if (pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED)
            {
                return WFSimulatorStatesList.SL_WAIT_SIM;
            }
            return WFSimulatorStatesList.SL_NONE;
        }

        protected override void onEnterImpl(WFSimulatorContext pContext, WFSimulatorStateAdapter pOldState)
        {
            pContext.getNetworkLink().startConnection();

            // The standby status is set before the license check, so it is set even when the
            // application then exits.
            pContext.getStandbyManager().setStatus(true);

            MbDecodeResult result = pContext.getLicenseManager().getDecodeResult();
            // Any result other than DR_OK exits at once, logging the decode result as the error
            // code.
            if (result != MbDecodeResult.DR_OK)
            {
                MbLogger.LogError("You don't have a valid license. Error code : " + result);
                MbUtilities.ExitImmediately(true);
            }
        }
    }
}
