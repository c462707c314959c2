/*
 * Holds one simulation variable: a UId, a type, a hidden flag, and a value kept in one of four
 * typed fields chosen by the type. toJson and parseJson write and read only the field that matches
 * Type, under the single key "value", so the other fields keep their defaults.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbSimulationVar : MbJsonableClass
    {
        /// <summary>
        /// The UId is stored under the JSON key "tag".
        /// </summary>
        protected const string TAG_UID = "tag";
        protected const string TAG_TYPE = "type";
        protected const string TAG_VALUE = "value";
        protected const string TAG_HIDDEN = "hidden";

        public string UId { get; protected set; }
        public MbSimulationVarType Type { get; protected set; }
        /// <summary>
        /// Only the field matching Type is serialised; the others are skipped on output and keep
        /// their defaults on input.
        /// </summary>
        public float ValueF { get; set; }
        public string ValueS { get; set; }
        public string ValueT { get; set; }
        public bool ValueB { get; set; }
        public bool Hidden { get; protected set; }

        public MbSimulationVar()
        {
            this.UId = string.Empty;
            this.Type = MbSimulationVarType.STRING;
            this.ValueS = string.Empty;
            this.ValueT = string.Empty;
            this.ValueF = 0;
            this.ValueB = false;
            this.Hidden = false;
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_UID, new JSONData(this.UId));
            pJson.Add(TAG_TYPE, new JSONData(this.Type.ToString()));
            // A type outside these four cases writes no "value" key.
            switch(this.Type)
            {
                case MbSimulationVarType.STRING: pJson.Add(TAG_VALUE, new JSONData(this.ValueS)); break;
                case MbSimulationVarType.TEXT: pJson.Add(TAG_VALUE, new JSONData(ValueT)); break;
                case MbSimulationVarType.FLOAT: pJson.Add(TAG_VALUE, new JSONData(this.ValueF)); break;
                case MbSimulationVarType.BOOL: pJson.Add(TAG_VALUE, new JSONData(this.ValueB)); break;
            }
            pJson.Add(TAG_HIDDEN, new JSONData(this.Hidden));
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            this.UId = MbValidator.String(pJson[TAG_UID]);

            var lType = MbValidator.String(pJson[TAG_TYPE]);
            // The type names listed here are remapped before conversion; any other text reaches
            // FromString unchanged, with STRING as its fallback.
            switch (lType)
            {
                // switch values identifiers to match MbSimulationVarType.
                case "STRING": lType = "S"; break;
                case "TEXT": lType = "T"; break;
                case "FLOAT": lType = "F"; break;
                case "BOOL": lType = "B"; break;
            }
            this.Type = MbEnumTools.FromString(lType, MbSimulationVarType.STRING);

            // This has to follow the type conversion, since the chosen case decides which field
            // receives "value".
            switch (this.Type)
            {
                case MbSimulationVarType.STRING: this.ValueS = MbValidator.String(pJson[TAG_VALUE]); break;
                case MbSimulationVarType.TEXT: this.ValueT = MbValidator.String(pJson[TAG_VALUE]); break;
                case MbSimulationVarType.FLOAT: this.ValueF = pJson[TAG_VALUE].AsFloat; break;
                case MbSimulationVarType.BOOL: this.ValueB = pJson[TAG_VALUE].AsBool; break;
            }

            // Hidden is read whatever the type.
            this.Hidden = pJson[TAG_HIDDEN].AsBool;
        }
    }
}
