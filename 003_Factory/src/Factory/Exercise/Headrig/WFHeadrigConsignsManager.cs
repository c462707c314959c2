/*
 * Registers the available headrig consigns by name, narrows them to a filtered list from a user
 * string, picks one at random as the active consign and forwards step queries to it. The
 * constructor registers every set first and then applies a null filter, so the filtered list
 * starts out holding every registered consign. selectConsign must run before the step accessors
 * return anything. Until then they fall back to null, zero, an empty name, an empty JSON object or
 * the _400 diameter.
 */
using System.Collections.Generic;
using Factory.Application;
using Quarevo.Tools;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig
{
    public class WFHeadrigConsignsManager
    {
        /// <summary>
        /// Keyed by each consign's getName result; add keeps the first consign registered under a
        /// given name.
        /// </summary>
        protected Dictionary<string, WFAHeadrigConsign> mConsigns;
        protected List<WFAHeadrigConsign> mFilteredConsigns;
        protected WFAHeadrigConsign mActiveConsign;

        public WFHeadrigConsignsManager()
        {
            mConsigns = new Dictionary<string, WFAHeadrigConsign>();

            // enregistre toutes les consignes
            WFd400.Register(this);
            WFd350.Register(this);
            WFd300.Register(this);
            WFd240.Register(this);

            // A null filter yields no tokens, so the fallback at the end of setConsignFilter puts
            // every registered consign in the filtered list.
            setConsignFilter(null);
        }

        public void setConsignFilter(string pFilter)
        {
            // sanitize filter
            List<string> filters = new List<string>();
            if (pFilter != null)
            {
                // Tokens may be separated by spaces, commas, semicolons or colons; e.g. "d400,
                // d3*" splits into d400, an empty token and d3*, and the empty token is dropped
                // after trimming.
                string[] splitedFilter = pFilter.Split(' ', ',', ';', ':');
                foreach (string filter in splitedFilter)
                {
                    string sanitizedFilter = filter.Trim();
                    if (sanitizedFilter.Length > 0)
                    {
                        filters.Add(sanitizedFilter);
                    }
                }
            }

            // build the list of filtered consigns
            mFilteredConsigns = new List<WFAHeadrigConsign>();
            if (filters.Count > 0)
            {
                foreach (string filter in filters)
                {
                    MbLogger.LogInfo("WFAHeadrigConsign.setConsignFilter: applying filter '" + filter + "'");
                    bool foundAtLeastOnce = false;

                    // ... filter with wild cards
                    if (filter.Contains("*"))
                    {
                        // Each * becomes a lazy run of letters, digits or underscores, and the
                        // pattern is anchored at both ends. For example, d3* becomes
                        // ^(d3[_a-zA-Z0-9]*?)$, which matches d350 or d300 but not d3.5 or xd300.
                        string wildCardFilter = filter.Replace("*", "[_a-zA-Z0-9]*?");
                        string regexFilter = "^(" + wildCardFilter + ")$";
                        System.Text.RegularExpressions.Regex filterRegex = new System.Text.RegularExpressions.Regex(regexFilter);
                        foreach (string key in mConsigns.Keys)
                        {
                            System.Text.RegularExpressions.Match match = filterRegex.Match(key);
                            if (match.Success)
                            {
                                foundAtLeastOnce = true;
                                // Keeps a consign from being listed twice when several wildcard
                                // tokens match it.
                                if (!mFilteredConsigns.Contains(mConsigns[key]))
                                {
                                    MbLogger.LogInfo("WFAHeadrigConsign.setConsignFilter: adding '" + key + "' consign");
                                    mFilteredConsigns.Add(mConsigns[key]);
                                }
                            }
                        }
                    }
                    // ... filter by name
                    else if (mConsigns.ContainsKey(filter))
                    {
                        MbLogger.LogInfo("WFAHeadrigConsign.setConsignFilter: adding '" + filter + "' consign");
                        mFilteredConsigns.Add(mConsigns[filter]);
                        foundAtLeastOnce = true;
                    }
                    // A token that matched nothing is only logged, and the remaining tokens are
                    // still applied.
                    if (!foundAtLeastOnce)
                    {
                        MbLogger.LogWarning("WFAHeadrigConsign.setConsignFilter: invalid '" + filter + "' filter");
                    }
                }
            }

            // use all of them if no filter define
            if (mFilteredConsigns.Count == 0)
            {
                MbLogger.LogInfo("WFAHeadrigConsign.setConsignFilter: no filter defined");
                foreach (string key in mConsigns.Keys)
                {
                    MbLogger.LogInfo("WFAHeadrigConsign.setConsignFilter: adding '" + key + "' consign");
                    mFilteredConsigns.Add(mConsigns[key]);
                }
            }
        }

        public void add(WFAHeadrigConsign pConsign)
        {
            string consignName = pConsign.getName();
            // Duplicate names are logged and dropped, so the first consign registered under a name
            // wins.
            if (mConsigns.ContainsKey(consignName))
            {
                MbLogger.LogError("WFHeadrigConsignsManager.add: found duplicated entry '" + consignName + "' - this entry is ignored");
                return;
            }
            mConsigns.Add(consignName, pConsign);
        }

        public void selectConsign()
        {
            if (mFilteredConsigns.Count > 0)
            {
                // The index is drawn by MbRandom over the filtered list, and setConsign then
                // resets the chosen consign to its first step.
                int randomConsignsIndex = MbRandom.Range(0, mFilteredConsigns.Count - 1);
                setConsign(mFilteredConsigns[randomConsignsIndex]);
                MbLogger.LogInfo("WFHeadrigConsignsManager.selectConsign: using consign '" + getActiveConsignName() + "'");
            }
            else
            {
                MbLogger.LogError("WFHeadrigConsignsManager.selectConsign: no available registered consign!");
            }
        }

        protected void setConsign(WFAHeadrigConsign pConsign)
        {
            mActiveConsign = pConsign;
            // Regenerates the working queue, so selecting the same consign again starts it over
            // from its first step.
            mActiveConsign.generateSteps();
        }

        public bool hasActiveConsign()
        {
            return mActiveConsign != null;
        }

        public WFBillonParameters.WFDiameter getActiveConsignDiameter()
        {
            if (mActiveConsign != null)
            {
                return mActiveConsign.getDiameter();
            }
            // Without an active consign, the diameter falls back to _400.
            return WFBillonParameters.WFDiameter._400;
        }

        public string getActiveConsignName()
        {
            if (mActiveConsign != null)
            {
                return mActiveConsign.getName();
            }
            return string.Empty;
        }

        public bool hasActiveStep()
        {
            // True only while an active consign still has an unconsumed step.
            return getActiveStep() != null;
        }

        public WFHeadrigConsignStep getActiveStep()
        {
            if (mActiveConsign != null)
            {
                return mActiveConsign.getCurrentStep();
            }
            return null;
        }

        public Queue<WFHeadrigConsignStep> getActiveRemainingSteps()
        {
            if (mActiveConsign != null)
                return mActiveConsign.getRemainingSteps();
            return null;
        }

        public int getEvaluatedStepsCount()
        {
            if (mActiveConsign != null)
                return mActiveConsign.getEvaluatedStepsCount();
            return 0;
        }

        public void unstackStep()
        {
            if (mActiveConsign != null)
            {
                mActiveConsign.unstackStep();
            }
        }

        public JSONNode getActiveConsign()
        {
            if (mActiveConsign != null)
            {
                return mActiveConsign.getConsign();
            }
            // An empty JSON object is returned when no consign has been selected.
            return new JSONClass();
        }
    }
}
