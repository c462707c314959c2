/*
 * Serializes device bindings into the payload of message 106. The left joystick, right joystick
 * and pedal each become a flat array of event/action pairs, while the division bindings become one
 * array per layer. An optional JSON array of elements is attached as given. The division variant
 * skips binding sets already seen, keeps at most one action per key and sorts each layer by action
 * name.
 */
using System;
using System.Collections.Generic;
using Quarevo.Tools;
using Factory.Application;

namespace Factory.Exercise
{
    public static class EX_MSG_UPDATE_DEVICE_BINDINGS
    {
        public static readonly int ID = 106;

        public static JSONNode BuildData(WFDeviceBindings pBindings, JSONArray pJsonElements)
        {
            JSONClass lData = new JSONClass();

            lData.Add("joyLeft", BuildBindingsArray(pBindings.JoyLeft));
            lData.Add("joyRight", BuildBindingsArray(pBindings.JoyRight));
            lData.Add("pedal", BuildBindingsArray(pBindings.Pedal));
            lData.Add("division", BuildBindingsArray(pBindings.Division));
            // A null elements array leaves the elements key out of the payload.
            if (pJsonElements != null) lData.Add("elements", pJsonElements);

            return lData;
        }

        /// <summary>
        /// Writes one object per binding entry, with the event and its action both as their string
        /// names, in the binding set's enumeration order.
        /// </summary>
        public static JSONArray BuildBindingsArray(WFBindings pBinding)
        {
            JSONArray lRet = new JSONArray();
            foreach (KeyValuePair<WFEvent, WFBinding> lBinding in pBinding)
            {
                JSONClass lNode = new JSONClass();
                lNode.Add("event", new JSONData(lBinding.Key.ToString()));
                lNode.Add("action", new JSONData(lBinding.Value.getAction().ToString()));
                lRet.Add(lNode);
            }
            return lRet;
        }

        public static JSONArray BuildBindingsArray(WFDeviceBindings.WFDivisionBindings pDivisionBinding)
        {
            JSONArray lRet = new JSONArray();
            // This list is shared across all layers. A binding set equal, per isEqual, to one met
            // at an earlier key or in an earlier layer is not listed again.
            List<WFBindings> lFoundValues = new List<WFBindings>();

            foreach (WFDeviceBindings.WFDivisionBindingsLayer lLayer in pDivisionBinding)
            {
                JSONArray lArray = new JSONArray();

                List<KeyValuePair<string, string>> lParsed = new List<KeyValuePair<string, string>>();

                foreach (KeyValuePair<WFDivision.UIId, WFBindings> lPair in lLayer)
                {
                    string lName = lPair.Key.ToString();
                    string lAction = string.Empty;

                    if (lFoundValues.Find(x => x.isEqual(lPair.Value)) == null)
                    {
                        lFoundValues.Add(lPair.Value);

                        // Only the first assignment of the set is examined. If its action is one
                        // of the ten division digit key presses, the key gets no action; otherwise
                        // that action's name is taken. Both branches leave the loop.
                        foreach (KeyValuePair<WFEvent, WFBinding> lAssign in lPair.Value)
                        {
                            var lEvent = lAssign.Value.getAction();
                            if (lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_1_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_2_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_3_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_4_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_5_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_6_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_7_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_8_PRESSED ||
                                lEvent == WFAction.ACT_SYSTEM_DIVISION_KEY_9_PRESSED)
                            {
                                break;
                            }

                            lAction = lEvent.ToString();
                            break;
                        }
                    }

                    // Keys left without an action are dropped from the layer's array. This covers
                    // duplicate sets, digit-key sets and empty sets.
                    if (lAction.Length > 0)
                    {
                        lParsed.Add(new KeyValuePair<string, string>(lName, lAction));
                    }
                }

                // Orders entries by action name with string.CompareTo, so the output follows the
                // action text rather than the key order.
                lParsed.Sort((x, y) => { return x.Value.CompareTo(y.Value); });

                
                foreach (var lPair in lParsed)
                {
                    var lNode = new JSONClass();
                    lNode.Add("event", new JSONData(lPair.Key));
                    lNode.Add("action", new JSONData(lPair.Value));
                    lArray.Add(lNode);
                }
                lRet.Add(lArray);
            }
            return lRet;
        }

    }
}
