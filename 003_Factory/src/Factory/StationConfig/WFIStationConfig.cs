/*
 * Abstract station configuration that is JSON-capable and can load, save and remove itself under
 * the folder given by getPath.
 */
using Quarevo.Vulcan.Object;

namespace Factory.StationConfig
{
    public abstract class WFIStationConfig : MbJsonableClass
    {
        // Constructor
        protected WFIStationConfig() { }

        protected abstract string getPath();

        public abstract bool load();
        public abstract bool save();
        public abstract bool remove();
    }
}
