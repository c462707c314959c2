/*
 * Describes the canter simulator station as an ordered list of elements, each a JSON record of how
 * one position links to the next and to an exit. Saving writes the base data, then an "elements"
 * array built from each element's toJson; loading clears the list and rebuilds it through
 * fromJsonSafe, dropping entries that come back null. Elements are data holders filled by
 * setParameters or objectFromJson and queried through getters such as isDeadEnd and
 * isTransitElement.
 */
using Factory.Com;
using Quarevo.Tools;
using System;
using System.Collections.Generic;

namespace Factory.Application
{
    public class WFSimulatorStationCanter : WFSimulatorStation
    {
        public const string MB_OBJECT_TYPE = "CANTER";

        #region Serialization, Parsing etc...

        private const string TAG_ELEMENTS = "elements";

        #endregion

        /// <summary>
        /// Insertion order is kept and serialized as is; addElement never stores null.
        /// </summary>
        protected List<WFSimulatorStationCanterElement> mElements;

        public WFSimulatorStationCanter() : base(WFComConstants.C_DOMAIN_CANTER)
        {
            mElements = new List<WFSimulatorStationCanterElement>();
        }

        public void addElement(WFSimulatorStationCanterElement pElt)
        {
            if (pElt != null)
            {
                mElements.Add(pElt);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by the caller alter what is
        /// serialized.
        /// </summary>
        public List<WFSimulatorStationCanterElement> getElements()
        {
            return mElements;
        }

        public JSONArray getJsonElements()
        {
            JSONArray lResult = new JSONArray();

            foreach (WFSimulatorStationCanterElement lElt in mElements)
            {
                lResult.Add(lElt.toJson());
            }

            return lResult;
        }

        #region WFJsonableObject implementation

        protected override void objectToJson(JSONClass pJson)
        {
            base.objectToJson(pJson);

            pJson[TAG_ELEMENTS] = getJsonElements();
        }

        protected override void objectFromJson(JSONClass pJson)
        {
            base.objectFromJson(pJson);

            // Clearing first makes loading replace any existing elements instead of appending to
            // them.
            mElements.Clear();

            JSONArray lEltArray = pJson[TAG_ELEMENTS].AsArray;

            // When AsArray yields null the station is left with no elements.
            if (lEltArray != null)
            {
                foreach (JSONClass lEltJson in lEltArray)
                {
                    WFSimulatorStationCanterElement lElt = WFJsonableObject.fromJsonSafe<WFSimulatorStationCanterElement>(lEltJson);

                    // Entries for which fromJsonSafe returns null are skipped, so the rest still
                    // load.
                    if (lElt != null)
                    {
                        addElement(lElt);
                    }
                }
            }
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }

        #endregion
    }

    /// <summary>
    /// Holds the settings of one canter element: its presentation name, a System.Type kept by
    /// assembly-qualified name, the actions that select it, its next element and exit, the product
    /// type sent each way, possible incidents, and its screen and overlay settings.
    /// </summary>
    public class WFSimulatorStationCanterElement : WFJsonableObject
    {
        public const string MB_OBJECT_TYPE = "CANTER_ELT";

        protected WFEltPttType mName;
        protected Type mElement;
        protected WFAction mSelectAction;
        protected int mMaxProductsCount;

        protected WFAction mNextElement;
        protected Exercise.Canter.WFCanterBillonType mNextElementProduct;

        protected WFAction mOutElement;
        protected Exercise.Canter.WFCanterBillonType mOutElementProduct;

        /// <summary>
        /// Bit mask of incidents, tested as a whole or per flag by the two getCouldHaveIncident
        /// overloads.
        /// </summary>
        protected Exercise.Canter.WFCanterIncident mPossibleIncidents;

        protected String mOverlayFile;
        protected String mDivisionPos;

        protected Int32 mScreen;
        /// <summary>
        /// Declared without an access modifier, so it is private, unlike the other fields, and
        /// subclasses reach it only through getScreenConfiguration.
        /// </summary>
        Exercise.Canter.WFCanterScreenConf mScreenConfiguration;

        #region Serialization, Parsing etc...

        private const string TAG_ELT = "elt";
        private const string TAG_ELT_NAME = "eltName";
        private const string TAG_SELECT_ACT = "selectAct";
        private const string TAG_MAX_P_COUNT = "maxPCount";
        private const string TAG_NEXT_ELT = "nextElt";
        private const string TAG_NEXT_ELT_P = "nextEltP";
        private const string TAG_OUT_ELT = "outElt";
        private const string TAG_OUT_ELT_P = "outEltP";
        private const string TAG_C_INCIDENT = "couldHaveIncident";
        private const string TAG_OVERLAY_FILE = "overlayFile";
        private const string TAG_DIVISION_POS = "divPos";
        private const string TAG_SCREEN_LNK = "scrLnk";
        private const string TAG_SCREEN_CFG = "scrCfg";

        #endregion      

        public WFSimulatorStationCanterElement()
        {
        }

        public Type getElementType()
        {
            return mElement;
        }

        public WFAction getSelectAction()
        {
            return mSelectAction;
        }

        public int getMaxProductCount()
        {
            return mMaxProductsCount;
        }

        public WFAction getNextElementSelectAction()
        {
            return mNextElement;
        }

        public Exercise.Canter.WFCanterBillonType getNextElementProductType()
        {
            return mNextElementProduct;
        }

        public WFAction getOutElementSelectAction()
        {
            return mOutElement;
        }

        public Exercise.Canter.WFCanterBillonType getOutElementProductType()
        {
            return mOutElementProduct;
        }

        /// <summary>
        /// Returns the enum name of the presentation type, the same text written under "eltName".
        /// </summary>
        public string getName()
        {
            return mName.ToString();
        }

        public string getDivisionPosition()
        {
            return mDivisionPos;
        }

        public bool getCouldHaveIncident()
        {
            return (mPossibleIncidents != Exercise.Canter.WFCanterIncident.IC_NONE);
        }

        public bool getCouldHaveIncident(Exercise.Canter.WFCanterIncident pIncidentKind)
        {
            // Bitwise AND: any bit shared with pIncidentKind gives true, so a query combining
            // several kinds is true if any one of them is possible.
            return ((pIncidentKind & mPossibleIncidents) != 0);
        }

        public string getOverlayFile()
        {
            return mOverlayFile;
        }
        public Exercise.Canter.WFCanterScreenConf getScreenConfiguration()
        {
            return mScreenConfiguration;
        }

        public int getScreen()
        {
            return mScreen;
        }

        /// <summary>
        /// An element is a dead end when its next-element action is ACT_UNKNOWN, the value
        /// objectFromJson passes to FromString as the second argument for "nextElt".
        /// </summary>
        public bool isDeadEnd()
        {
            return (getNextElementSelectAction() == WFAction.ACT_UNKNOWN);
        }

        /// <summary>
        /// Transit means the out action equals the enum's zero value, default(WFAction), while a
        /// next element exists; it compares against default rather than the ACT_UNKNOWN used by
        /// isDeadEnd.
        /// </summary>
        public bool isTransitElement()
        {
            return (getOutElementSelectAction() == default(WFAction) && !isDeadEnd());
        }

        /// <summary>
        /// Fills every field in one call and returns this so it can be chained after the
        /// constructor; the screen goes through setScreenLink, which can also change it later on
        /// its own.
        /// </summary>
        public WFSimulatorStationCanterElement setParameters(WFEltPttType pPresentationType,
                                                             Type pElement,
                                                             WFAction pSelectAction,
                                                             int pMaxProductCount,
                                                             WFAction pNextElement,
                                                             Exercise.Canter.WFCanterBillonType pNextElementProduct,
                                                             WFAction pOutElement,
                                                             Exercise.Canter.WFCanterBillonType pOutElementProduct,
                                                             Exercise.Canter.WFCanterIncident pPossibleIncidents,
                                                             String pOverlayFile,
                                                             String pDivisionPos,
                                                             Int32 pScreen,
                                                             Exercise.Canter.WFCanterScreenConf pScreenConfiguration)
        {
            mName = pPresentationType;
            mElement = pElement;
            mSelectAction = pSelectAction;
            mMaxProductsCount = pMaxProductCount;
            mNextElement = pNextElement;
            mNextElementProduct = pNextElementProduct;
            mOutElement = pOutElement;
            mOutElementProduct = pOutElementProduct;
            mPossibleIncidents = pPossibleIncidents;
            mOverlayFile = pOverlayFile;
            mDivisionPos = pDivisionPos;
            mScreenConfiguration = pScreenConfiguration;

            setScreenLink(pScreen);

            return this;
        }

        public void setScreenLink(Int32 pScreen)
        {
            mScreen = pScreen;
        }

        #region WFJsonableObject implementation

        /// <summary>
        /// Writes every field, enums as their names and the type as its assembly-qualified name;
        /// mElement must be non-null before this runs, since its property is read directly.
        /// </summary>
        protected override void objectToJson(JSONClass pJson)
        {
            pJson.Add(TAG_ELT_NAME, new JSONData(mName.ToString()));
            pJson.Add(TAG_ELT, new JSONData(mElement.AssemblyQualifiedName));
            pJson.Add(TAG_SELECT_ACT, new JSONData(mSelectAction.ToString()));
            pJson.Add(TAG_MAX_P_COUNT, new JSONData(mMaxProductsCount));

            pJson.Add(TAG_NEXT_ELT, new JSONData(mNextElement.ToString()));
            pJson.Add(TAG_NEXT_ELT_P, new JSONData(mNextElementProduct.ToString()));

            pJson.Add(TAG_OUT_ELT, new JSONData(mOutElement.ToString()));
            pJson.Add(TAG_OUT_ELT_P, new JSONData(mOutElementProduct.ToString()));

            pJson.Add(TAG_C_INCIDENT, new JSONData(mPossibleIncidents.ToString()));

            pJson.Add(TAG_OVERLAY_FILE, new JSONData(mOverlayFile));

            pJson.Add(TAG_DIVISION_POS, new JSONData(mDivisionPos));

            pJson.Add(TAG_SCREEN_LNK, new JSONData(mScreen));
            pJson.Add(TAG_SCREEN_CFG, new JSONData(mScreenConfiguration.ToString()));
        }

        protected override void objectFromJson(JSONClass pJson)
        {
            mName = MbEnumTools.FromString<WFEltPttType>(pJson[TAG_ELT_NAME], WFEltPttType.EPT_UNKNOW);
            // Type.GetType resolves the stored assembly-qualified name back to a Type and returns
            // null when no such type is found, so getElementType can then return null.
            mElement = Type.GetType(pJson[TAG_ELT]);
            mSelectAction = MbEnumTools.FromString<WFAction>(pJson[TAG_SELECT_ACT], WFAction.ACT_UNKNOWN);
            mMaxProductsCount = pJson[TAG_MAX_P_COUNT].AsInt;

            mNextElement = MbEnumTools.FromString<WFAction>(pJson[TAG_NEXT_ELT], WFAction.ACT_UNKNOWN);
            // These enum reads pass no second argument to FromString, unlike the action reads.
            mNextElementProduct = MbEnumTools.FromString<Exercise.Canter.WFCanterBillonType>(pJson[TAG_NEXT_ELT_P]);

            mOutElement = MbEnumTools.FromString<WFAction>(pJson[TAG_OUT_ELT], WFAction.ACT_UNKNOWN);
            mOutElementProduct = MbEnumTools.FromString<Exercise.Canter.WFCanterBillonType>(pJson[TAG_OUT_ELT_P]);

            mPossibleIncidents = MbEnumTools.FromString<Exercise.Canter.WFCanterIncident>(pJson[TAG_C_INCIDENT]);

            mOverlayFile = pJson[TAG_OVERLAY_FILE];

            mDivisionPos = pJson[TAG_DIVISION_POS];

            // Assigned directly here rather than through setScreenLink.
            mScreen = pJson[TAG_SCREEN_LNK].AsInt;
            mScreenConfiguration = MbEnumTools.FromString<Exercise.Canter.WFCanterScreenConf>(pJson[TAG_SCREEN_CFG]);
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }

        #endregion
    }
}
