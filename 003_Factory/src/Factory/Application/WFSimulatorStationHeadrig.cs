/*
 * Declares the headrig simulator station, which passes the headrig domain constant to its base and
 * reports "HEADRIG" as its JSON type.
 */
using Factory.Com;

namespace Factory.Application
{
    public class WFSimulatorStationHeadrig : WFSimulatorStation
    {
        public const string MB_OBJECT_TYPE = "HEADRIG";

        public WFSimulatorStationHeadrig() : base(WFComConstants.C_DOMAIN_HEADRIG)
        {
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }
    }
}
