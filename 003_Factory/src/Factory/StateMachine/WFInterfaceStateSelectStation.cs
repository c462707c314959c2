/*
 * Drives the station selection screen. Once the page reports it has loaded, the UIds of all
 * domains in the logged user's cursus are sent as a STATIONS list. A later set-station message
 * carrying one of those UIds selects that domain. A matching domain switches the machine to
 * exercise selection, and an unknown UId leaves the state unchanged.
 */
using Quarevo.Tools;
using Quarevo.UI;
using Quarevo.Vulcan.Object;

using Factory.UI;

namespace Factory.StateMachine
{
    public class WFInterfaceStateSelectStation : WFInterfaceStateAdapter
    {
        /// <summary>
        /// Holds the domain found for the last set-station message. It is null when the UId matched
        /// no domain of the cursus.
        /// </summary>
        protected MbDomain mSelectedDomain;

        public WFInterfaceStateSelectStation()
            : base(WFInterfaceStatesList.SL_SELECT_STATION)
        {
        }

        protected override WFInterfaceStatesList updateImpl(Factory.Application.WFInterfaceContext pContext)
        {
            if (pContext.getUIManager().hasMessages())
            {
                MbUIMessage lMessage = null;

                // The station was selected
                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SET_STATION.Val())) != null)
                {
                    string lDomainUId = string.Empty;
                    UI_MSG_SET_STATION.ExtractData(lMessage.getContent(), ref lDomainUId);
                    // Domains are matched by UId, the same value BuildData puts in the STATIONS
                    // list.
                    this.mSelectedDomain = pContext.getDBManager().getLoggedUser().Cursus.Domains.Values.Find(
                            delegate(MbDomain x) { return x.UId == lDomainUId; });

                    if (mSelectedDomain != null)
                    {
                        return WFInterfaceStatesList.SL_SELECT_EXERCISE;
                    }
                }

                // Page load successfully
                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
                {
                    MbDomainSet lDomains = pContext.getDBManager().getLoggedUser().Cursus.Domains;
                    pContext.getUIManager().sendMessage(
                            new MbUIMessage(
                                    WFUIMessages.UI_MSG_GET_STATIONS.Val(),
                                    UI_MSG_GET_STATIONS.BuildData(lDomains)));
                }
            }

            return WFInterfaceStatesList.SL_NONE;
        }

        protected override void onEnterImpl(Factory.Application.WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
        {
            pContext.loadNavigationResource("selectStationPage");
        }
    }

    /// <summary>
    /// Sends only the domain UIds, as a flat array of strings. For example, two domains give a
    /// STATIONS array with their two UIds and no names or other fields.
    /// </summary>
    public static class UI_MSG_GET_STATIONS
    {
        public static readonly string C_MACHINES_S_KEY = "STATIONS";

        public static JSONNode BuildData(MbDomainSet pDomains)
        {
            JSONClass lRoot = new JSONClass();
            JSONArray lMachines = new JSONArray();

            foreach (MbDomain lDomain in pDomains)
            {
                lMachines.Add(new JSONData(lDomain.UId));
            }

            lRoot.Add(C_MACHINES_S_KEY, lMachines);

            return lRoot;
        }
    }

    public static class UI_MSG_SET_STATION
    {
        public static readonly string C_UID_R_KEY = "UID";

        /// <summary>
        /// Reads the UID entry as a string; the caller matches it against domain UIds.
        /// </summary>
        public static void ExtractData(JSONNode pData, ref string pDomainUId)
        {
            pDomainUId = pData[C_UID_R_KEY];
        }
    }
}
