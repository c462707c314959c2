/*
 * Abstract JSON-serializable button type: subclasses report visibility and handle events.
 */
using Factory.Com;

namespace Factory.Application
{
public abstract class WFAbstractButton : WFJsonableObject
{
    public abstract bool isVisible();
    public abstract bool onEvent(WFEvent pEvent);
}
}
