/*
 * Turns a JSON type tag into a new, empty object of the matching class. WFJsonableObject.fromJson
 * reads the "t" field, calls Create, then fills the returned object through objectFromJson. Tags
 * are compared with exact, case-sensitive string equality, tried in order until one matches. An
 * unknown tag is logged and yields null, which fromJson returns as is and fromString then replaces
 * with a default WFErrorObject.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Com
{
    /// <summary>
    /// Class converting from/to JSON representation
    /// </summary>
    internal class WFJsonableObjectFactory
    {
        public static WFJsonableObject Create(string pType)
        {
            // Only this tag comes from a constant. The literals below must equal what each class
            // writes through getType, or its JSON cannot be read back.
            if (pType == WFErrorObject.MB_OBJECT_TYPE)
            {
                return new WFErrorObject();
            }
            else if (pType == "BINDING")
            {
                return new WFBinding();
            }
            else if (pType == "BINDINGS")
            {
                return new WFBindings();
            }
            else if (pType == "DEVICEBINDING")
            {
                return new WFDeviceBindings();
            }
            else if (pType == "DIVISION")
            {
                return new WFDivision();
            }
            else if (pType == "PUSHBUTTON")
            {
                return new WFPushButton();
            }
            else if (pType == "SELECTBUTTON")
            {
                return new WFSelectButton();
            }
            else if (pType == "TOGGLEBUTTON")
            {
                return new WFToggleButton();
            }
            else if (pType == "RADIOTOGGLEBUTTON")
            {
                return new WFRadioToggleButton();
            }
            else if (pType == "CANTER")
            {
                return new WFSimulatorStationCanter();
            }
            else if (pType == "HEADRIG")
            {
                return new WFSimulatorStationHeadrig();
            }
            else if (pType == "HEADRIG_G4")
            {
                return new WFSimulatorStationHeadrigG4();
            }
            else if (pType == "CANTER_ELT")
            {
                return new WFSimulatorStationCanterElement();
            }
            else
            {
                // A null pType also lands here, because it matches none of the tags.
                MbLogger.LogError("WFJsonableObjectFactory.create: Unknown type " + pType);
                return null;
            }
        }
    }
}
