/*
 * Holds one device's input bindings as four groups: bindings per division UI id arranged in
 * numbered layers, plus one flat binding set each under JOY_LEFT, JOY_RIGHT and PEDAL. The nested
 * layer types grow on demand, so any access to a layer index creates every missing layer up to it.
 * JSON stores the layers as an array under "DIVISION", each layer an object keyed by UI id names,
 * and each flat set under its own key; reading clears all groups before refilling them.
 */
using System;
using System.Collections.Generic;
using Quarevo.Tools;
using Quarevo.Logger;
using Factory.Com;

namespace Factory.Application
{
public class WFDeviceBindings : WFJsonableObject
{
    public const string MB_OBJECT_TYPE = "DEVICEBINDING"; 

    private const string TAG_DIVISION = "DIVISION"; 
    private const string TAG_JOY_LEFT = "JOY_LEFT"; 
    private const string TAG_JOY_RIGHT = "JOY_RIGHT"; 
    private const string TAG_PEDAL = "PEDAL"; 
    protected WFDivisionBindings mDivisionBindings;
    protected WFBindings mJoyLeftBindings;
    protected WFBindings mJoyRightBindings;
    protected WFBindings mPedalBindings;

    /// <summary>
    /// One layer: bindings per division UI id, where DIV_UI_UNKNOWN is never stored.
    /// </summary>
    public class WFDivisionBindingsLayer : Dictionary<WFDivision.UIId, WFBindings>
    {
        public WFBindings getBindings(WFDivision.UIId pUIId)
        {
            if(this.ContainsKey(pUIId))
                return this[pUIId];
            return null;
        }

        /// <summary>
        /// Ids whose bindings handle any of pActions, in dictionary enumeration order; an empty
        /// list when none do.
        /// </summary>
        public List<WFDivision.UIId> getUIIds(params WFAction[] pActions)
        {
            List<WFDivision.UIId> uiIds = new List<WFDivision.UIId>();
            foreach(KeyValuePair<WFDivision.UIId, WFBindings> entry in this)
            {
                if(entry.Value.isHandled(pActions))
                    uiIds.Add(entry.Key);
            }
            return uiIds;
        }

        public WFDivisionBindingsLayer set(WFDivision.UIId pUIId, WFEvent pEvent, WFAction pAction)
        {
            return this.set(pUIId, pEvent, WFModifier.NONE, pAction);
        }

        public WFDivisionBindingsLayer set(WFDivision.UIId pUIId, WFEvent pEvent, WFModifier pModifier, WFAction pAction)
        {
            // Replaces the id's whole bindings with a new set holding only this binding instead of
            // adding to it; if the event or action is unknown, that set is empty but is still
            // stored.
            return this.set(pUIId, new WFBindings().set(pEvent, pModifier, pAction));
        }

        public WFDivisionBindingsLayer set(WFDivision.UIId pUIId, WFBindings pBindings)
        {
            if(pUIId != WFDivision.UIId.DIV_UI_UNKNOWN)
                this[pUIId] = pBindings;
            return this;
        }
    }
    
    /// <summary>
    /// The list index is the layer number.
    /// </summary>
    public class WFDivisionBindings : List<WFDivisionBindingsLayer>
    {
        /// <summary>
        /// Pads with empty layers up to pIndex: with 1 layer, index 3 adds layers 1, 2 and 3.
        /// pIndex must be non-negative, since a negative index skips the loop and fails in the
        /// indexer.
        /// </summary>
        private WFDivisionBindingsLayer getLayer(int pIndex)
        {
            while(this.Count <= pIndex)
            {
                this.Add(new WFDivisionBindingsLayer());
            }
            return this[pIndex];
        }

        /// <summary>
        /// Even a lookup creates missing layers, so querying a high layer raises Count and adds
        /// empty layers to the next serialization.
        /// </summary>
        public WFBindings getBindings(WFDivision.UIId pUIId, int pLayer)
        {
            WFDivisionBindingsLayer layer = this.getLayer (pLayer);
            if(layer.ContainsKey(pUIId))
                return layer[pUIId];
            return null;
        }

        public List<WFDivision.UIId> getUIIds(int pLayer, params WFAction[] pActions)
        {
            WFDivisionBindingsLayer layer = this.getLayer (pLayer);
            return layer.getUIIds(pActions);
        }
        
        public WFDivisionBindings set(WFDivision.UIId pUIId, int pLayer, WFEvent pEvent, WFAction pAction)
        {
            return this.set(pUIId, pLayer, pEvent, WFModifier.NONE, pAction);
        }

        public WFDivisionBindings set(WFDivision.UIId pUIId, int pLayer, WFEvent pEvent, WFModifier pModifier, WFAction pAction)
        {
            return this.set(pUIId, pLayer, new WFBindings().set(pEvent, pModifier, pAction));
        }

        /// <summary>
        /// Replaces the id's bindings in that layer, creating the layer when needed.
        /// </summary>
        public WFDivisionBindings set(WFDivision.UIId pUIId, int pLayer, WFBindings pBindings)
        {
            if(pUIId != WFDivision.UIId.DIV_UI_UNKNOWN)
                this.getLayer(pLayer) [pUIId] = pBindings;
            return this;
        }
    }


    public WFDeviceBindings ()
    {
        mDivisionBindings = new WFDivisionBindings();
        mJoyLeftBindings = new WFBindings();
        mJoyRightBindings = new WFBindings();
        mPedalBindings = new WFBindings();
    }

    /// <summary>
    /// The private setters do nothing, so outside code can change these sets but not swap them;
    /// objectFromJson does swap the three flat sets, leaving earlier returned references detached.
    /// </summary>
    public WFDivisionBindings Division { private set {} get { return mDivisionBindings; } }
    public WFBindings JoyLeft { private set {} get { return mJoyLeftBindings; } }
    public WFBindings JoyRight { private set {} get { return mJoyRightBindings; } }
    public WFBindings Pedal { private set {} get { return mPedalBindings; } }


    protected override void objectToJson(JSONClass json)
    {
        JSONArray jsonDivisionBindingsList = new JSONArray();
        // Each layer becomes a JSON object keyed by UI id name, written in list order so the array
        // position is the layer number.
        foreach(WFDivisionBindingsLayer layer in mDivisionBindings)
        {
            JSONClass jsonLayer = new JSONClass();
            foreach(KeyValuePair<WFDivision.UIId, WFBindings> entry in layer)
            {
                jsonLayer[entry.Key.ToString()] = entry.Value.toJson();
            }
            jsonDivisionBindingsList.Add(jsonLayer);
        }

        json[TAG_DIVISION] = jsonDivisionBindingsList;
        // Counts are never negative, so all three flat sets are always written, even when empty.
        if(mJoyLeftBindings.getCount() >= 0) json[TAG_JOY_LEFT] = mJoyLeftBindings.toJson();
        if(mJoyRightBindings.getCount() >= 0) json[TAG_JOY_RIGHT] = mJoyRightBindings.toJson();
        if(mPedalBindings.getCount() >= 0) json[TAG_PEDAL] = mPedalBindings.toJson();
    }

    protected override void objectFromJson(JSONClass json)
    {
        mDivisionBindings.Clear();
        mJoyLeftBindings.clear();
        mJoyRightBindings.clear();
        mPedalBindings.clear();

        if(json[TAG_DIVISION] != null)
        {
            JSONArray jsonDivisionBindingList = json[TAG_DIVISION].AsArray;
            
            // i follows the array position, so each layer keeps its number; empty layers between
            // filled ones are recreated by padding, but trailing empty ones are not.
            int i = 0;
            foreach(JSONClass divisionBindingJson in jsonDivisionBindingList)
            {
                // Only keys naming a UI id are read; bindings that come back null or empty are not
                // stored.
                foreach(WFDivision.UIId uiId in System.Enum.GetValues(typeof(WFDivision.UIId)))
                {
                    if(divisionBindingJson[uiId.ToString()] == null) continue;
                    WFBindings bindings = WFJsonableObject.fromJsonSafe<WFBindings>(divisionBindingJson[uiId.ToString()].AsObject);
                    if(bindings != null && bindings.getCount() > 0)
                    {
                        mDivisionBindings.set(uiId, i, bindings);
                    }
                }
                i++;
            }
        }
        else{
            // Without a DIVISION key, UI id keys at the top level are read into layer 0.
            foreach (WFDivision.UIId uiId in System.Enum.GetValues(typeof(WFDivision.UIId)))
            {
                if(json[uiId.ToString()] == null) continue;
                WFBindings bindings = WFJsonableObject.fromJsonSafe<WFBindings>(json[uiId.ToString()].AsObject);
                if(bindings != null && bindings.getCount() > 0)
                {
                    mDivisionBindings.set(uiId, 0, bindings);
                }
            }
        }


        mJoyLeftBindings = WFJsonableObject.fromJsonSafe<WFBindings>(json[TAG_JOY_LEFT].AsObject);
        // A missing or unreadable set becomes a new empty one.
        if(mJoyLeftBindings == null) mJoyLeftBindings = new WFBindings();
        mJoyRightBindings = WFJsonableObject.fromJsonSafe<WFBindings>(json[TAG_JOY_RIGHT].AsObject);
        if(mJoyRightBindings == null) mJoyRightBindings = new WFBindings();
        mPedalBindings = WFJsonableObject.fromJsonSafe<WFBindings>(json[TAG_PEDAL].AsObject);
        if(mPedalBindings == null) mPedalBindings = new WFBindings();
    }

    protected override string getType(){ return MB_OBJECT_TYPE; }
}
}
