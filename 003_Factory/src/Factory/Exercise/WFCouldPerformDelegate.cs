/*
 * Declares a generic check taking a value, a sender and a tool, returning a WFCouldPerformResult.
 */
using Factory.Application;

namespace Factory.Exercise{
    public delegate WFCouldPerformResult CouldPerformActionDelegate<T> (float pValue, WFEventSender pSender, T pTool);
}
