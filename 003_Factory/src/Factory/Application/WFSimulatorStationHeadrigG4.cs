/*
 * Declares the G4 headrig station, shaped like the headrig station but with its own domain
 * constant and the "HEADRIG_G4" type tag.
 */
using Factory.Com;

namespace Factory.Application
{
    public class WFSimulatorStationHeadrigG4 : WFSimulatorStation
    {
        public const string MB_OBJECT_TYPE = "HEADRIG_G4";

        public WFSimulatorStationHeadrigG4() : base(WFComConstants.C_DOMAIN_HEADRIG_G4)
        {
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }
    }
}
