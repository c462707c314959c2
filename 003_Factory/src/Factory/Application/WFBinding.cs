/*
 * Pairs an event, optionally qualified by a modifier, with an action, and converts the pair to and
 * from a JSON object through the base class hooks. Unknown event, unknown action and no modifier
 * are the defaults both at construction and as the fallbacks given to MbEnumTools.FromString when
 * reading.
 */
using Quarevo.Tools;
using Quarevo.Logger;
using Factory.Com;

namespace Factory.Application
{
public class WFBinding : WFJsonableObject 
{
    public const string MB_OBJECT_TYPE = "BINDING"; 

    private const string TAG_EVENT = "event"; 
    private const string TAG_MODIFIER = "modifier"; 
    private const string TAG_ACTION = "action"; 
    protected WFEvent mEvent = WFEvent.EVT_UNKNOWN;
    protected WFModifier mModifier = WFModifier.NONE;
    protected WFAction mAction = WFAction.ACT_UNKNOWN;
    
    /// <summary>
    /// Leaves the action at ACT_UNKNOWN, so isActionValid is false for a binding built this way.
    /// </summary>
    public WFBinding() : this(WFEvent.EVT_UNKNOWN, WFModifier.NONE)
    {
    }
    protected WFBinding(WFEvent pEvent, WFModifier pModifier)
    {
        this.mEvent = pEvent;
        this.mModifier = pModifier;
    }
    public WFBinding(WFEvent pEvent, WFModifier pModifier, WFAction pAction) : this(pEvent, pModifier)
    {
        this.mAction = pAction;
    }
    

    /// <summary>
    /// True only when event, modifier and action all match; pBinding must not be null.
    /// </summary>
    public bool isEqual(WFBinding pBinding)
    {
        if(this.getEvent() == pBinding.getEvent() &&
            this.getModifier() == pBinding.getModifier() &&
            this.getAction() == pBinding.getAction())
            return true;

        return false;
    }

    public WFEvent getEvent() { return this.mEvent; }
    public WFModifier getModifier() { return this.mModifier; }
    public WFAction getAction() { return this.mAction; }
    public bool isActionValid() { return this.mAction != WFAction.ACT_UNKNOWN; }

    protected override void objectToJson(JSONClass pJson)
    {
        pJson[TAG_EVENT] = this.mEvent.ToString();
        pJson[TAG_ACTION] = this.mAction.ToString();
        // NONE is not written, which objectFromJson allows for by reading the modifier only when
        // its key exists.
        if(this.mModifier != WFModifier.NONE)
        {
            pJson[TAG_MODIFIER] = this.mModifier.ToString();
        }
    }

    protected override void objectFromJson(JSONClass pJson)
    {
        this.mEvent = MbEnumTools.FromString<WFEvent>(pJson[TAG_EVENT], WFEvent.EVT_UNKNOWN);
        this.mAction = MbEnumTools.FromString<WFAction>(pJson[TAG_ACTION], WFAction.ACT_UNKNOWN);
        // Without the key the modifier keeps its current value, NONE for a newly built binding.
        if(pJson[TAG_MODIFIER] != null)
        {
            this.mModifier = MbEnumTools.FromString<WFModifier>(pJson[TAG_MODIFIER], WFModifier.NONE);
        }
    }

    protected override string getType(){ return MB_OBJECT_TYPE; }
}
}
