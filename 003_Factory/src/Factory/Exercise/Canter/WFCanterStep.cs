/*
 * Runs the canter exercise as a single step. On entry it loads the running UI page along with the
 * division page for the tool's station. During updates it forwards requests to delete processed
 * billons to the canter tool.
 */
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Vulcan.Object;
using Quarevo.Tools;

using Factory.Application;
using Factory.Application.Guides;

namespace Factory.Exercise.Canter
{
    public class WFCanterStep : WFExerciseStep
    {
        public          WFCanterStep ()
        {
        }

        protected       override void onEnterImpl (WFExerciseContext pContext)
        {
            // The page paths come from the "UIPages" configuration keys and are resolved under the
            // assets directory.
            pContext.loadUIPage (MbUtilities.GetAssetsDirectory () + pContext.getConfManager ().getKeyValue ("UIPages", "CANTER_STEP_RUNNING"),
                EX_MSG_BUILD_PAGE_DATA.BuildData (pContext), 
                MbUtilities.GetAssetsDirectory () + pContext.getConfManager ().getKeyValue ("UIPages", "CANTER_DIVISION"), 
                pContext.getTool ().getStation ().getDivision ()
            );
        }

        protected       override void onUpdateImpl (WFExerciseContext pContext)
        {
            // At most one delete message is handled per update; further queued messages are
            // handled on later updates.
            if (hasMessage (EX_MSG_DELETE_PROCESSED_BILLON.ID)) {
                WFAction lAction = WFAction.ACT_UNKNOWN;
                // These defaults reach the tool unchanged if extraction does not fill them.
                long     lObjId  = -1;
                EX_MSG_DELETE_PROCESSED_BILLON.ExtractData (popMessage (EX_MSG_DELETE_PROCESSED_BILLON.ID), ref lAction, ref lObjId);
                
                (pContext.getTool () as WFCanterTool).removeProcessedBillon (lAction, lObjId);
            }
        }


        /// <summary>
        /// Nothing needs to be undone when the step ends.
        /// </summary>
        protected       override void onLeaveImpl (WFExerciseContext pContext)
        {

        }


    }
}
