/*
 * Carries an email and a PIN and maps them to the email and pin keys of a JSON object.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbUserLogin : MbJsonableClass
    {
        private const string TAG_EMAIL = "email";
        private const string TAG_PIN = "pin";

        public string Email { get; protected set; }

        public string Pin { get; protected set; }

        /// <summary>
        /// With no parameterless constructor, this type cannot be created by ParseNode or
        /// ParseString, whose new() constraint needs one.
        /// </summary>
        public MbUserLogin(string pEmail, string pPin)
        {
            Email = pEmail;
            Pin = pPin;
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_EMAIL, Email);
            pJson.Add(TAG_PIN, Pin);
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            Email = MbValidator.String(pJson[TAG_EMAIL]);
            // The PIN must be exactly four digits, or MbValidator.Pin throws.
            Pin = MbValidator.Pin(pJson[TAG_PIN]);
        }
    }
}
