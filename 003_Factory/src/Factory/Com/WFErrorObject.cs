/*
 * A jsonable error carrying an error number and a message, tagged "ERROR" in JSON. It is both what
 * the factory builds for that tag and the default object that WFJsonableObject.fromString returns
 * when parsing fails. It overrides the base error accessors so isErrorObject is true and getErrno
 * returns the stored number.
 */
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using System;

namespace Factory.Com
{
    public class WFErrorObject : WFJsonableObject
    {
        public const string MB_OBJECT_TYPE = "ERROR";

        private const string TAG_ERRNO = "errno";
        private const string TAG_MSG = "msg";

        public static WFErrorObject createDefault()
        {
            return new WFErrorObject();
        }


        public WFErrorObject()
        {
            mMessage = string.Empty;
            // With -1, a default error already reports hasError, since the base class treats any
            // nonzero errno as an error.
            mErrno = -1;
        }

        // --------------------------------------------------------------------
        //  Error informations
        // --------------------------------------------------------------------
        public override bool isErrorObject()
        {
            return true;
        }

        public override int getErrno()
        {
            return mErrno;
        }

        public override string getErrstr()
        {
            // Example: errno 12 with message "timeout" gives "#12 timeout".
            return "#" + mErrno + " " + mMessage;
        }
        // --------------------------------------------------------------------
        //  Into-Outo-Json object management
        // --------------------------------------------------------------------
        protected override void objectToJson(JSONClass pJson)
        {
            // Written after the base class has added the "t" type tag, so one JSON object holds
            // the tag, "errno" and "msg".
            pJson.Add(TAG_ERRNO, new JSONData(mErrno));
            pJson.Add(TAG_MSG, new JSONData(mMessage));
        }

        protected override void objectFromJson(JSONClass pJson)
        {
            mErrno = pJson[TAG_ERRNO].AsInt;
            // The message goes through MbValidator.String instead of a direct string read.
            mMessage = MbValidator.String(pJson[TAG_MSG]);
        }

        protected override string getType()
        {
            return MB_OBJECT_TYPE;
        }


        private int mErrno;
        private string mMessage;
    }
}
