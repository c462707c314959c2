/*
 * Extends the base exercise context with the configuration, network link, sound manager and a new
 * analyzer, and exposes each through a getter. UI pages and exercise messages leave through the
 * network link, each wrapped in a simulation network message. Destroying the context clears the
 * sound manager and analyzer after the base cleanup.
 */
using UnityEngine;

using Quarevo.Tools;
using Quarevo.Analyzer;
using Quarevo.Configuration;
using Quarevo.Exercise;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.Sound;
using Quarevo.Vulcan.Object;

namespace Factory.Exercise
{
    public class WFExerciseContext : MbExerciseContext<WFExerciseTool>
    {
        protected MbConfiguration mConfiguration;
        protected MbNetworkLink mNetworkLink;
        protected MbSoundManager mSoundManager;
        protected MbCoreAnalyzer<WFExerciseContext> mAnalyzer;

        /// <summary>
        /// Each context creates its own analyzer, which destroy later clears.
        /// </summary>
        public WFExerciseContext(MbExerciseVariation pExercise, WFExerciseTool pTool, MbConfiguration pConfiguration, MbNetworkLink pNetworkLink, MbSoundManager pSoundManager) : base(pExercise, pTool, true)
        {
            mNetworkLink = pNetworkLink;
            mConfiguration = pConfiguration;
            mSoundManager = pSoundManager;
            mAnalyzer = new MbCoreAnalyzer<WFExerciseContext>();
        }

        public MbCoreAnalyzer<WFExerciseContext> getAnalyzer()
        {
            return mAnalyzer;
        }

        public MbConfiguration getConfManager()
        {
            return mConfiguration;
        }

        public MbSoundManager getSoundManager()
        {
            return mSoundManager;
        }

        public MbNetworkLink getNetworkLink()
        {
            return mNetworkLink;
        }

        /// <summary>
        /// Both HTML files are read from disk by path. Their contents, not the paths, are sent
        /// together with the page data and the division in one UI data message.
        /// </summary>
        public void loadUIPage(string pStepHtml, JSONNode pPageDatas, string pDivisionTemplateHtml, Application.WFDivision pDivision)
        {
            string lDivisionTemplateHtmlContent = MbUtilities.ReadFileContent(pDivisionTemplateHtml);
            string lStepHtmlContent = MbUtilities.ReadFileContent(pStepHtml);

            getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(Network.NET_MSG_SIMULATION_UI_DATA.ID, Network.NET_MSG_SIMULATION_UI_DATA.BuildData(lStepHtmlContent, pPageDatas, lDivisionTemplateHtmlContent, pDivision)));
        }

        /// <summary>
        /// Every exercise message id is nested inside the simulation message, so the network link
        /// sees a single message type for all of them.
        /// </summary>
        public override void sendMessage(int pMessageId, JSONNode pMessageData)
        {
            getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(Network.NET_MSG_SIMULATION_MESSAGE.ID, Network.NET_MSG_SIMULATION_MESSAGE.BuildData(pMessageId, pMessageData)));
        }

        public override void destroy()
        {
            base.destroy();
            mSoundManager.clear();
            mAnalyzer.clear();
        }
    }
}
