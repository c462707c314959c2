/*
 * Keeps buttons keyed by UIId in numbered layers and converts them to and from JSON. Layers are
 * created on demand: any access to a layer index past the current count appends empty layers until
 * that index exists. Saving writes one JSON object per layer under "layers", keyed by enum name.
 * Loading first clears every layer, then rebuilds them from "layers" or, if that key is absent,
 * from a flat format that puts every button in layer 0. Only buttons that deserialize and report
 * isVisible are kept.
 */
using System;
using System.Collections.Generic;
using Factory.Device;
using Factory.Com;
using Quarevo.Logger;
using Quarevo.Tools;

namespace Factory.Application
{
    // ------------------------------------------------------------------------
    //                                WFDivision
    // ------------------------------------------------------------------------
    public class WFDivision : WFJsonableObject
    {
        #region Constants

        public const string MB_OBJECT_TYPE = "DIVISION";

        #endregion

        #region Constructor

        public WFDivision()
        {
            mLayers = new List<WFDivisionLayer>();
        }

        #endregion

        #region Public API

        // Assign a button to a specific layer
        // Possibility to add depth to the division
        public void setButton(UIId pUIId, int pLayer, WFAbstractButton pButton)
        {
            // DIV_UI_UNKNOWN is never stored. WFSimulatorStation maps unparseable event ids to
            // this value, so those lookups find no button.
            if (pUIId == UIId.DIV_UI_UNKNOWN)
                return;

            // The indexer replaces any button already held under this id in the same layer.
            getLayer(pLayer)[pUIId] = pButton;
        }

        public WFAbstractButton getButton(UIId pUIId, int pLayer)
        {
            // getLayer can grow the list even for a read. For example, getButton(id, 3) on an
            // empty division leaves four empty layers behind.
            WFDivisionLayer lLayer = getLayer(pLayer);
            if (lLayer.ContainsKey(pUIId))
                return lLayer[pUIId];

            return null;
        }

        public void removeButton(UIId pUIId, int pLayer)
        {
            // Removing an id the layer doesn't hold does nothing.
            getLayer(pLayer).Remove(pUIId);
        }

        #endregion

        #region Json

        protected override void objectToJson(JSONClass pJson)
        {
            JSONArray layersArray = new JSONArray();
            foreach (WFDivisionLayer layer in mLayers)
            {
                JSONClass layerJson = new JSONClass();
                // Keys are enum names such as "DIV_UI_L1_C3", which is the same form
                // objectFromJson looks up.
                foreach (KeyValuePair<UIId,WFAbstractButton> entry in layer)
                    layerJson[entry.Key.ToString()] = entry.Value.toJson();

                layersArray.Add(layerJson);
            }
            pJson[TAG_LAYERS] = layersArray;
        }
        
        protected override void objectFromJson(JSONClass pJson)
        {
            // Clearing makes a load replace the current layers instead of appending to them.
            mLayers.Clear();

            JSONNode layers;
            if((layers = pJson[TAG_LAYERS]) != null)
            {
                JSONArray layersArray = layers.AsArray;
                if (layersArray != null)
                {
                    int i = 0;
                    // The counter i ties each layer to its position in the array. Layers are only
                    // created through setButton. For example, if a three-entry array has visible
                    // buttons only in its second entry, layers 0 and 1 exist afterwards and the
                    // third is dropped.
                    foreach (JSONClass layerJson in layersArray)
                    {
                        // Each enum name is probed in turn, so keys that are not UIId names are
                        // skipped silently.
                        foreach (UIId uiId in Enum.GetValues(typeof(UIId)))
                        {
                            if (layerJson[uiId.ToString()] != null)
                            {
                                WFAbstractButton button = WFJsonableObject.fromJsonSafe<WFAbstractButton>(layerJson[uiId.ToString()].AsObject);
                                if (button != null && button.isVisible())
                                    setButton(uiId, i, button);
                            }
                        }
                        i++;
                    }
                }
            }
            //Legacy
            else
            {
                // In the flat format, button keys sit directly on the root object and all of them
                // go to layer 0.
                foreach (UIId uiId in Enum.GetValues(typeof(UIId)))
                {
                    if (pJson[uiId.ToString()] != null)
                    {
                        WFAbstractButton button = WFJsonableObject.fromJsonSafe<WFAbstractButton>(pJson[uiId.ToString()].AsObject);
                        if (button != null && button.isVisible())
                            setButton(uiId, 0, button);
                    }
                }
            }
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }

        #endregion

        #region Layer

        /// <summary>
        /// A layer is simply a dictionary from UIId to button, so each id appears at most once per
        /// layer.
        /// </summary>
        public class WFDivisionLayer : Dictionary<UIId, WFAbstractButton>
        {}

        private const string TAG_LAYERS = "layers";
        protected List<WFDivisionLayer> mLayers;
        
        private void addLayer()
        {
            mLayers.Add(new WFDivisionLayer());
        }

        private WFDivisionLayer getLayer(int pIndex)
        {
            // Appends one empty layer per pass until the index is in range. A negative index never
            // satisfies the check, and the list indexer then throws ArgumentOutOfRangeException.
            while (true)
            {
                if (pIndex >= mLayers.Count)
                    addLayer();
                else
                    return mLayers[pIndex];
            }
        }

        #endregion

        #region Ids

        /// <summary>
        /// Values 1 to 36 form four groups of nine. The zero value DIV_UI_UNKNOWN is also the
        /// enum's default.
        /// </summary>
        public enum UIId
        {
            // === LAYER 1 ===
            DIV_UI_UNKNOWN = 0,
            DIV_UI_L1_C1 = 1,
            DIV_UI_L1_C2 = 2,
            DIV_UI_L1_C3 = 3,
            DIV_UI_L1_C4 = 4,
            DIV_UI_L1_C5 = 5,
            DIV_UI_L1_C6 = 6,
            DIV_UI_L1_C7 = 7,
            DIV_UI_L1_C8 = 8,
            DIV_UI_L1_C9 = 9,
            // === LAYER 2 ===
            DIV_UI_L2_C1 = 10,
            DIV_UI_L2_C2 = 11,
            DIV_UI_L2_C3 = 12,
            DIV_UI_L2_C4 = 13,
            DIV_UI_L2_C5 = 14,
            DIV_UI_L2_C6 = 15,
            DIV_UI_L2_C7 = 16,
            DIV_UI_L2_C8 = 17,
            DIV_UI_L2_C9 = 18,
            // === LAYER 3 ===
            DIV_UI_L3_C1 = 19,
            DIV_UI_L3_C2 = 20,
            DIV_UI_L3_C3 = 21,
            DIV_UI_L3_C4 = 22,
            DIV_UI_L3_C5 = 23,
            DIV_UI_L3_C6 = 24,
            DIV_UI_L3_C7 = 25,
            DIV_UI_L3_C8 = 26,
            DIV_UI_L3_C9 = 27,
            // === LAYER 4 ===
            DIV_UI_L4_C1 = 28,
            DIV_UI_L4_C2 = 29,
            DIV_UI_L4_C3 = 30,
            DIV_UI_L4_C4 = 31,
            DIV_UI_L4_C5 = 32,
            DIV_UI_L4_C6 = 33,
            DIV_UI_L4_C7 = 34,
            DIV_UI_L4_C8 = 35,
            DIV_UI_L4_C9 = 36,
        }

        #endregion

    }
    // ------------------------------------------------------------------------
}
