/*
 * Keeps at most one binding per event in a dictionary keyed by event, so setting another binding
 * for the same event replaces the earlier one. Bindings whose event or action is unknown are
 * dropped without notice by the private set, which both the public setters and JSON reading go
 * through. The setters return this so calls chain, and JSON holds the bindings as an array under
 * "list".
 */
using System.Collections;
using System.Collections.Generic;
using Quarevo.Tools;
using Quarevo.Logger;
using Factory.Com;

namespace Factory.Application
{
public class WFBindings : WFJsonableObject, IEnumerable
{
    public const string MB_OBJECT_TYPE = "BINDINGS"; 

    private const string TAG_LIST = "list"; 
    protected Dictionary<WFEvent, WFBinding> mMap;


    public WFBindings ()
    {
        mMap = new Dictionary<WFEvent, WFBinding>();
    }

    /// <summary>
    /// True as soon as any stored action equals any of pActions; false for an empty map or an empty
    /// pActions.
    /// </summary>
    public bool isHandled(params WFAction[] pActions)
    {
        foreach(KeyValuePair<WFEvent, WFBinding> entry in this)
        {
            WFAction action = entry.Value.getAction();
            foreach(WFAction act in pActions)
            {
                if(act == action)
                    return true;
            }
        }

        return false;
    }

    public bool isEqual(WFBindings pBindings)
    {
        // With equal counts and unique keys, finding every key of this map in the other means both
        // hold the same events; e.g. {A: x} against {B: x} fails because get(A) returns null.
        if(this.getCount() != pBindings.getCount()) return false;
        if(this.getCount() == 0) return true;
        foreach(KeyValuePair<WFEvent, WFBinding> entry in this)
        {
            WFBinding binding = pBindings.get(entry.Key);
            if(binding == null || !entry.Value.isEqual(binding)) return false;
        }
        return true;
    }

    /// <summary>
    /// Yields KeyValuePair&lt;WFEvent, WFBinding&gt; items typed as object, which is why the loops
    /// here name that type explicitly.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return mMap.GetEnumerator();
    }

    public void clear()
    {
        mMap.Clear();
    }

    public int getCount()
    {
        return mMap.Count;
    }

    public WFBinding get(WFEvent pEvent)
    {
        if(mMap.ContainsKey(pEvent))
            return mMap[pEvent];
        return null;
    }

    public WFBindings set(WFEvent pEvent, WFAction pAction)
    {
        return this.set(pEvent, WFModifier.NONE, pAction);
    }

    public WFBindings set(WFEvent pEvent, WFModifier pModifier, WFAction pAction)
    {
        return this.set(new WFBinding(pEvent, pModifier, pAction));
    }

    private WFBindings set(WFBinding pBinding)
    {
        if(pBinding.getEvent() != WFEvent.EVT_UNKNOWN && pBinding.isActionValid())
        {
            mMap[pBinding.getEvent()] = pBinding;
        }
        return this;
    }

    protected override void objectToJson(JSONClass pJson)
    {
        JSONArray jsonList = new JSONArray();
        foreach(KeyValuePair<WFEvent, WFBinding> entry in this)
        {
            jsonList.Add(entry.Value.toJson());
        }
        pJson[TAG_LIST] = jsonList;
    }

    protected override void objectFromJson(JSONClass pJson)
    {
        // Clearing first makes reading replace rather than merge; array items that fromJsonSafe
        // cannot read come back null and are skipped.
        this.clear();
        JSONArray jsonList = pJson[TAG_LIST].AsArray;
        if(jsonList != null)
        {
            foreach(JSONClass jsonSubObject in jsonList)
            {
                WFBinding binding = WFJsonableObject.fromJsonSafe<WFBinding>(jsonSubObject);
                if(binding != null)
                {
                    this.set(binding);
                }
            }
        }
    }

    protected override string getType(){ return MB_OBJECT_TYPE; }
}
}
