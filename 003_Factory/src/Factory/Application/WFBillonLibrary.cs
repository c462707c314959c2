/*
 * Keeps a catalog of billon data per domain and wood type, and answers lookups from it with either
 * an exact match or a random pick. The catalog lives in a singleton created by the first static
 * call, and its constructor registers every entry. Each entry is named by a base string such as
 * HB_3000_500, which is split into deformation, length and diameter, with an optional dosse cut
 * size. Lookups go through get, which creates empty lists for unknown keys. A missing domain or
 * wood type therefore shows up as no candidates rather than as an exception.
 */
using System;
using System.Collections.Generic;
using Quarevo.Logger;
using Quarevo.Vulcan.Object;
using Quarevo.Tools;

namespace Factory.Application
{
    /// <summary>
    /// Randomly generate a billon from the list of candidate.
    /// </summary>
    public class WFBillonLibrary
    {
        // STATIC 

        public static WFBillonParameters.WFData GetBillonData(MbDomain domain, WFBillonParameters.WFWoodType woodType,
            WFBillonParameters.WFDeformation deformation, WFBillonParameters.WFDiameter diameter, WFBillonParameters.WFLength length)
        {
            // Created lazily, so the first call to either static method pays for registering the
            // whole catalog.
            if (msSingleton == null)
                msSingleton = new WFBillonLibrary();

            // List.Find returns the first entry matching all three values, or null if none does; a
            // null result is logged and returned as is.
            var result = msSingleton.get(domain, woodType).Find(p => p.Deformation == deformation && p.Diameter == diameter && p.Length == length);
            if(result == null)
                MbLogger.LogError("BillonLibrary: could not find candidate for " + domain.UId + " " + woodType.ToString() + "_" + deformation.ToString() + "_" + length.ToString() + "_" + diameter.ToString() + " - ignoring deformation request");
            return result;
        }

        public static WFBillonParameters.WFData Random(MbDomain pDomain, WFBillonParameters.WFWoodType pWoodType, WFBillonParameters.WFDeformation pDeformation, WFBillonParameters.WFDiameter pDiameter)
        {
            if (msSingleton == null)
                msSingleton = new WFBillonLibrary();

            List<WFBillonParameters.WFData> vCandidates = msSingleton.get(pDomain, pWoodType);

            // Extract those with the right deformation and diameter.
            List<WFBillonParameters.WFData> vRestrictedCandidates = new List<WFBillonParameters.WFData>();

            foreach (WFBillonParameters.WFData vData in vCandidates)
            {
                // The first pass keeps only entries that match both deformation and diameter.
                if (vData.Deformation == pDeformation && vData.Diameter == pDiameter)
                {
                    vRestrictedCandidates.Add(vData);
                }
            }

            if (vRestrictedCandidates.Count == 0)
            {
                MbLogger.LogError("BillonLibrary: could not find candidate for " + pDomain.UId + " " + pWoodType.ToString() + "_" + pDeformation.ToString() + pDiameter.ToString() + " - ignoring deformation request");

                // Use those with the right diameter.
                foreach (WFBillonParameters.WFData vData in vCandidates)
                {
                    // The second pass drops the deformation condition. For example, a request for
                    // HB at a diameter where only STD is registered returns an STD entry.
                    if (vData.Diameter == pDiameter)
                    {
                        vRestrictedCandidates.Add(vData);
                    }
                }
                
                if (vRestrictedCandidates.Count == 0)
                {
                    MbLogger.LogFatal("BillonLibrary: could not find candidate for " + pDomain.UId + " " + pWoodType.ToString() + "_" + pDeformation.ToString() + pDiameter.ToString());
                    // With no entry of that diameter at all, a new WFData is built from the
                    // request with length 2000 instead of failing.
                    return new WFBillonParameters.WFData(pWoodType, pDeformation, WFBillonParameters.WFLength._2000, pDiameter);
                }

            }

            // Single candidate.
            if (vRestrictedCandidates.Count == 1)
            {
                // A single candidate is returned without drawing a random number; otherwise an
                // index is drawn with MbRandom.Range between 0 and Count - 1.
                return vRestrictedCandidates[0];
            }

            // Random selection.
            return vRestrictedCandidates[MbRandom.Range(0, vRestrictedCandidates.Count - 1)];
        }

        // CONSTRUCTOR /DESTRUCTOR

        protected WFBillonLibrary()
        {
            // The outer key is the domain UId and the inner key the wood type. Each list keeps
            // registration order, which is the order that Find and the random pick see.
            mData = new Dictionary<string, Dictionary<WFBillonParameters.WFWoodType, List<WFBillonParameters.WFData>>>();
            // PINUS_PINASTER is registered only for the HEADRIG domain; the other five wood types
            // are registered only for HEADRIG_G4.
            registerBillonsHeadrigForWoodType(WFBillonParameters.WFWoodType.PINUS_PINASTER);
			
            registerBillonsHeadrigG4ForWoodType(WFBillonParameters.WFWoodType.HARDWOOD);
            registerBillonsHeadrigG4ForWoodType(WFBillonParameters.WFWoodType.SOFTWOOD);
            registerBillonsHeadrigG4ForWoodType(WFBillonParameters.WFWoodType.AYOUS);
            registerBillonsHeadrigG4ForWoodType(WFBillonParameters.WFWoodType.AZOBE);
            registerBillonsHeadrigG4ForWoodType(WFBillonParameters.WFWoodType.SAPELE);
        }

        protected void registerBillonsHeadrigForWoodType(WFBillonParameters.WFWoodType pWoodType)
        {
            // Eight entries: HB and STD at length 2000, each with diameters 240, 300, 350 and 400.
            registerHeadrig(pWoodType, "HB_2000_240");
            registerHeadrig(pWoodType, "HB_2000_300");
            registerHeadrig(pWoodType, "HB_2000_350");
            registerHeadrig(pWoodType, "HB_2000_400");

            registerHeadrig(pWoodType, "STD_2000_240");
            registerHeadrig(pWoodType, "STD_2000_300");
            registerHeadrig(pWoodType, "STD_2000_350");
            registerHeadrig(pWoodType, "STD_2000_400");
        }

        protected void registerBillonsHeadrigG4ForWoodType(WFBillonParameters.WFWoodType pWoodType)
        {
            // Twenty-two entries per wood type: HB and STD at lengths 2000, 3000 and 5000. Four of
            // them (HB_3000_500, HB_5000_500, HB_5000_600 and STD_5000_500) get a second dosse cut
            // size 60 mm above the default CutSizeMM.
            registerHeadrigG4(pWoodType, "HB_2000_240");
            registerHeadrigG4(pWoodType, "HB_2000_300");
            registerHeadrigG4(pWoodType, "HB_2000_350");
            registerHeadrigG4(pWoodType, "HB_2000_400");

            registerHeadrigG4(pWoodType, "HB_3000_300");
            registerHeadrigG4(pWoodType, "HB_3000_400");
            registerHeadrigG4(pWoodType, "HB_3000_500", WFBillonParameters.WFAutopilotDosseCutSize.Default.CutSizeMM + 60f);

            registerHeadrigG4(pWoodType, "HB_5000_300");
            registerHeadrigG4(pWoodType, "HB_5000_400");
            registerHeadrigG4(pWoodType, "HB_5000_500", WFBillonParameters.WFAutopilotDosseCutSize.Default.CutSizeMM + 60f);
            registerHeadrigG4(pWoodType, "HB_5000_600", WFBillonParameters.WFAutopilotDosseCutSize.Default.CutSizeMM + 60f);

            registerHeadrigG4(pWoodType, "STD_2000_240");
            registerHeadrigG4(pWoodType, "STD_2000_300");
            registerHeadrigG4(pWoodType, "STD_2000_350");
            registerHeadrigG4(pWoodType, "STD_2000_400");

            registerHeadrigG4(pWoodType, "STD_3000_300");
            registerHeadrigG4(pWoodType, "STD_3000_400");
            registerHeadrigG4(pWoodType, "STD_3000_500");

            registerHeadrigG4(pWoodType, "STD_5000_300");
            registerHeadrigG4(pWoodType, "STD_5000_400");
            registerHeadrigG4(pWoodType, "STD_5000_500", WFBillonParameters.WFAutopilotDosseCutSize.Default.CutSizeMM + 60f);
            registerHeadrigG4(pWoodType, "STD_5000_600");
        }

        protected void registerHeadrig(WFBillonParameters.WFWoodType pWoodType, string pPrefabBaseName)
        {
            register(WFComConstants.DomainHEADRIG, pWoodType, pPrefabBaseName, WFBillonParameters.WFAutopilotDosseCutSize.Default);
        }

        protected void registerHeadrigG4(WFBillonParameters.WFWoodType pWoodType, string pPrefabBaseName)
        {
            register(WFComConstants.DomainHEADRIG_G4, pWoodType, pPrefabBaseName, WFBillonParameters.WFAutopilotDosseCutSize.Default);
        }

        //pass a modified mm dosse cut for bigger hb_g4 pieces
        protected void registerHeadrigG4(WFBillonParameters.WFWoodType pWoodType, string pPrefabBaseName, float pHBDosseFirstCut)
        {
            // The first size stays the default CutSizeMM; only the second is replaced by the value
            // passed in.
            register(WFComConstants.DomainHEADRIG_G4, pWoodType, pPrefabBaseName, new WFBillonParameters.WFAutopilotDosseCutSize(WFBillonParameters.WFAutopilotDosseCutSize.Default.CutSizeMM, pHBDosseFirstCut));
        }


        protected void register(MbDomain pDomain, WFBillonParameters.WFWoodType pWoodType, string pPrefabBaseName, WFBillonParameters.WFAutopilotDosseCutSize pAutopilotDosseCutSize)
        {
            // HB_3000_500 splits into HB, 3000 and 500. Length and diameter get a leading
            // underscore to match enum names such as _3000 and _500, while the deformation token
            // is parsed unchanged. A name with fewer than three parts throws
            // IndexOutOfRangeException.
            string[] vTokens = pPrefabBaseName.Split('_');
            WFBillonParameters.WFDeformation vDeformation = MbEnumTools.FromString<WFBillonParameters.WFDeformation>(vTokens[0]);
            WFBillonParameters.WFLength vLength = MbEnumTools.FromString<WFBillonParameters.WFLength>("_" + vTokens[1]);
            WFBillonParameters.WFDiameter vDiameter = MbEnumTools.FromString<WFBillonParameters.WFDiameter>("_" + vTokens[2]);

            register(pDomain, pWoodType, vDeformation, vLength, vDiameter, pAutopilotDosseCutSize);
        }

        protected void register(MbDomain pDomain, WFBillonParameters.WFWoodType pWoodType, WFBillonParameters.WFDeformation pDeformation, WFBillonParameters.WFLength pLength, WFBillonParameters.WFDiameter pDiameter, WFBillonParameters.WFAutopilotDosseCutSize pAutopilotDosseCutSize)
        {
            // No duplicate check is made, so registering the same name twice adds a second entry
            // and doubles its weight in Random.
            WFBillonParameters.WFData vData = new WFBillonParameters.WFData(pWoodType, pDeformation, pLength, pDiameter, pAutopilotDosseCutSize, false);
            get(pDomain, pWoodType).Add(vData);
            
            string vDomainName = pDomain.UId; 
            // Only the part after the last dot is logged, so a UId of the form a.b is shown as b.
            // A UId with no dot, or whose only dot is its first character, is logged whole.
            if (vDomainName.LastIndexOf(".") > 0) vDomainName = vDomainName.Substring(vDomainName.LastIndexOf(".") + 1 );
            MbLogger.LogInfo("BillonLibrary: registering [" + vDomainName + "] " + vData.getID());
        }

        protected List<WFBillonParameters.WFData> get(MbDomain pDomain, WFBillonParameters.WFWoodType pWoodType)
        {
            // Missing levels are created on demand, so get never returns null, and a lookup also
            // adds the empty entries it searched for.
            if (!mData.ContainsKey(pDomain.UId))
                mData.Add(pDomain.UId, new Dictionary<WFBillonParameters.WFWoodType, List<WFBillonParameters.WFData>>());

            var vWoodTypes = mData[pDomain.UId];

            if (!vWoodTypes.ContainsKey(pWoodType))
                vWoodTypes.Add(pWoodType, new List<WFBillonParameters.WFData>());

            return vWoodTypes[pWoodType];
        }

        // MEMBERS
        protected Dictionary<string, Dictionary<WFBillonParameters.WFWoodType, List<WFBillonParameters.WFData>>> mData;
        /// <summary>
        /// Shared instance behind both static lookups, set on first use.
        /// </summary>
        protected static WFBillonLibrary msSingleton;
    }
}
