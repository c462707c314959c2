// Stand-in for the Coherent UI renderer (an HTML renderer for Unity), not a renderer: nothing is
// drawn. View is the page shown in a CoherentUIView: it keeps the calls and events that the
// application binds for the page's script, prints each event that the application triggers on the
// page ("[UI <view>] msgFromApp 49 {...}"), and takes what the page's script sends (typed lines) to
// the bound handlers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Coherent.UI.Binding;
using UnityEngine;

namespace Coherent.UI
{
    public partial class View
    {
        private readonly CoherentUIView mOwner;
        private readonly Dictionary<string, Delegate> mCalls = new Dictionary<string, Delegate>();
        private readonly Dictionary<string, List<Delegate>> mEvents = new Dictionary<string, List<Delegate>>();

        /// <summary>Each event that the application triggered on the page, as printed without the view's name ("msgFromApp 49 {...}").</summary>
        public readonly List<string> Triggered = new List<string>();

        internal View(CoherentUIView pOwner) { mOwner = pOwner; }

        /// <summary>A call that the page's script may make; one handler per name, the last one bound wins.</summary>
        public void BindCall(string pName, Delegate pHandler) { mCalls[pName] = pHandler; }

        /// <summary>A handler for an event that the page's script triggers; an event may have several.</summary>
        public void RegisterForEvent(string pName, Delegate pHandler)
        {
            if (!mEvents.TryGetValue(pName, out var lHandlers)) mEvents[pName] = lHandlers = new List<Delegate>();
            lHandlers.Add(pHandler);
        }

        /// <summary>An event for the page's script: printed on one line and kept in Triggered.</summary>
        public void TriggerEvent(string pName, params object[] pArgs)
        {
            string lLine = pName;
            foreach (object lArg in pArgs ?? new object[0]) lLine += " " + text(lArg);
            if (!mOwner.HasPage)
            {
                Debug.LogWarning("Coherent UI: no page in view " + mOwner.name + " to receive " + lLine);
                return;
            }
            lock (Triggered) Triggered.Add(lLine);
            Console.WriteLine("[UI " + mOwner.name + "] " + lLine);
        }

        public void MouseEvent(MouseEventData pEvent) { }

        /// <summary>What the page sends, as typed: "call Name values" or "event Name values". Problems go to the log.</summary>
        internal bool pageSends(string pKind, string pName, string pValues)
        {
            if (!canSend(pKind + " " + pName)) return false;
            List<Delegate> lHandlers;
            if (pKind == "call") lHandlers = isBound(pName, true) ? new List<Delegate> { mCalls[pName] } : null;
            else lHandlers = isRegistered(pName, true) ? mEvents[pName].ToList() : null;
            if (lHandlers == null) return false;
            foreach (var lHandler in lHandlers)
            {
                object[] lArgs;
                try { lArgs = fromText(lHandler, pValues); }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
                {
                    Debug.LogWarning("Coherent UI: " + pKind + " " + pName + " in view " + mOwner.name + ": " + e.Message);
                    return false;
                }
                try { invoke(lHandler, lArgs); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return true;
        }

        internal bool isBound(string pName, bool pSay)
        {
            if (mCalls.ContainsKey(pName)) return true;
            if (pSay) Debug.LogWarning("Coherent UI: view " + mOwner.name + " has no call " + pName + " bound");
            return false;
        }

        internal void clearBindings() { mCalls.Clear(); mEvents.Clear(); }

        internal bool isRegistered(string pName, bool pSay)
        {
            if (mEvents.ContainsKey(pName)) return true;
            if (pSay) Debug.LogWarning("Coherent UI: nothing in view " + mOwner.name + " is registered for event " + pName);
            return false;
        }

        private bool canSend(string pWhat)
        {
            if (mOwner.HasPage) return true;
            Debug.LogWarning("Coherent UI: view " + mOwner.name + " has no page to send " + pWhat);
            return false;
        }

        private static ParameterInfo[] parameters(Delegate pHandler) { return pHandler.GetType().GetMethod("Invoke").GetParameters(); }

        private static string describe(ParameterInfo[] pParameters)
        {
            return pParameters.Length + " value(s) (" + string.Join(", ", pParameters.Select(p => p.ParameterType.Name)) + ")";
        }

        /// <summary>Typed values to the handler's parameter types; a last string parameter takes the rest of the line.</summary>
        private static object[] fromText(Delegate pHandler, string pText)
        {
            var lParameters = parameters(pHandler);
            var lValues = PageValues.Split(pText ?? "").Select(v => v.Value).ToList();
            int lCount = lParameters.Length;
            if (lValues.Count > lCount && lCount > 0 && lParameters[lCount - 1].ParameterType == typeof(string))
            {
                int lStart = PageValues.Split(pText)[lCount - 1].Key;
                lValues = lValues.Take(lCount - 1).ToList();
                lValues.Add(pText.Substring(lStart).Trim());
            }
            if (lValues.Count != lCount) throw new ArgumentException("takes " + describe(lParameters) + ", the page sent " + lValues.Count);
            return lParameters.Select((p, i) => toType(lValues[i], p.ParameterType)).ToArray();
        }

        private static object toType(string pValue, Type pType)
        {
            try { return PageValues.ToType(pValue, pType); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                throw new FormatException("'" + pValue + "' is no " + pType.Name);
            }
        }

        private static object[] fromValues(Delegate pHandler, object[] pValues)
        {
            var lParameters = parameters(pHandler);
            if (pValues.Length != lParameters.Length) throw new ArgumentException("takes " + describe(lParameters) + ", the page sent " + pValues.Length);
            return lParameters.Select((p, i) => PageValues.ToType(pValues[i], p.ParameterType)).ToArray();
        }

        private static void invoke(Delegate pHandler, object[] pArgs)
        {
            try { pHandler.DynamicInvoke(pArgs); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        private static string text(object pValue)
        {
            if (pValue == null) return "null";
            if (pValue is bool lBool) return lBool ? "true" : "false";
            if (pValue is IFormattable lFormattable) return lFormattable.ToString(null, CultureInfo.InvariantCulture);
            return pValue.ToString();
        }
    }
}
