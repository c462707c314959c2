/*
 * Models a user account as exchanged with a server in JSON: names, organization, email, PIN, role,
 * handedness and an assigned learning path. parseJson reads the raw fields and then normalizes
 * them. Missing names fall back to the email, a missing PIN becomes 0000, the server's role names
 * map to local profile names, handedness becomes R or L, and FullName is rebuilt from the first
 * and last names. The learning path is not read from JSON; assignCursus sets it and toJson writes
 * it.
 */
using System;

using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /**
     * This class represents a User.
     */
    public class MbUser : MbJsonableClass
    {
        private const string TAG_ID = "id";
        private const string TAG_FIRSTNAME = "firstName";
        private const string TAG_LASTNAME = "lastName";
        private const string TAG_CURSUS = "learningPathId";
        private const string TAG_CLIENT = "organizationId";
        private const string TAG_PROFILE = "role";
        private const string TAG_FULLNAME = "fullname";
        private const string TAG_EMAIL = "email";
        private const string TAG_PIN = "pin";
        private const string TAG_LATERALITY = "laterality";

        // Identifier of User
        public string Id { get; protected set; }

        // Full name of User
        public string FullName { get; protected set; }
        
        // First name of User
        public string FirstName { get; protected set; }

        // Last name of User
        public string LastName { get; protected set; }

        /// <summary>
        /// Organization id; an empty value marks the user as local.
        /// </summary>
        public string Client { get; protected set; }

        // Mail of User
        public string Email { get; protected set; }

        // Pin of User
        public string Pin { get; protected set; }

        // Profile of User
        public MbUserProfile Profile { get; protected set; }

        // Laterality of User (R/L)
        public MbUserLaterality Laterality { get; protected set; }
        
        private MbCursus m_Cursus;

        public MbCursus Cursus

        {
            get
            {
                return m_Cursus;
            }
            protected set
            {
                m_Cursus = value;
            }
        }
        /**
         * This constructor defines anonymous User.
         */
        public MbUser()
        {
            // An anonymous user: empty strings, TRAINEE, right-handed and an empty cursus.
            Id = string.Empty;
            FullName = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            Email = string.Empty;
            Client = string.Empty;
            Pin = string.Empty;
            Profile = MbUserProfile.TRAINEE;
            Laterality = MbUserLaterality.R;
            Cursus = new MbCursus();
        }

        /**
         * This constructor defines User.
         */
        public MbUser(string pId, string pFullName, string pPin, MbUserProfile pProfile)
            : this()
        {
            // Takes the PIN as given, without the four-digit check applied when parsing.
            Id = pId;
            FullName = pFullName;
            Pin = pPin;
            Profile = pProfile;
        }

        /// <summary>
        /// True when no organization id is set. This holds after either constructor, and after
        /// parsing JSON without organizationId, because MbValidator.String turns null into an empty
        /// string.
        /// </summary>
        public bool isLocal()
        {
            return Client.Length == 0;
        }

        public void assignCursus(MbCursus pCursus)
        {
            Cursus = pCursus;
        }
        
        /// <summary>
        /// FullName is written, but parseJson rebuilds it from the names, so the written value is
        /// not read back.
        /// </summary>
        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_ID, Id);
            pJson.Add(TAG_FULLNAME, FullName);
            pJson.Add(TAG_FIRSTNAME, FirstName);
            pJson.Add(TAG_LASTNAME, LastName);
            pJson.Add(TAG_CLIENT, Client);
            pJson.Add(TAG_EMAIL, Email);
            pJson.Add(TAG_PIN, Pin);
            pJson.Add(TAG_PROFILE, Profile.ToString());
            pJson.Add(TAG_LATERALITY, Laterality.ToString());
            // The cursus goes under the learningPathId key.
            pJson.Add(TAG_CURSUS, Cursus.toJson());
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            // Each string goes through MbValidator.String, so a missing key leaves an empty string
            // rather than null.
            Id = MbValidator.String(pJson[TAG_ID]);
            FullName = MbValidator.String(pJson[TAG_FULLNAME]);
            FirstName = MbValidator.String(pJson[TAG_FIRSTNAME]);
            LastName = MbValidator.String(pJson[TAG_LASTNAME]);
            Client = MbValidator.String(pJson[TAG_CLIENT]);
            Email = MbValidator.String(pJson[TAG_EMAIL]);

            // API is sending back username instead of learner profile in the JSON if no firstname/lastname is configured
            if(string.Empty == FirstName && string.Empty == LastName)
            {
                // With both names empty, LastName takes the email, so FullName later becomes a
                // space followed by that email.
                LastName = Email; 
            }

            string vProfile = MbValidator.String(pJson[TAG_PROFILE]);
            if (pJson[TAG_PIN] != null)
            {
                // MbValidator.Pin throws unless the value is exactly four digits, so a malformed
                // PIN makes parseJson throw; only a missing key gets the 0000 default.
                Pin = MbValidator.Pin(pJson[TAG_PIN]);
            }
            else
            {
                Pin = "0000";
                MbLogger.LogWarning("A user " + FullName + " has no PIN code. Set 0000 by default");
            }

			//Read Laterality, set R by default
			string vLaterality = string.Empty;
			if (pJson[TAG_LATERALITY] != null)
            {
                vLaterality = MbValidator.String(pJson[TAG_LATERALITY]);
            } else
            {
                // A missing laterality is read as RIGHT_HANDED, which maps to R below.
                vLaterality = "RIGHT_HANDED";
            }

			// Server returns LEARNER/ADMINISTRATOR/TRAINEE/TRAINER_MANAGER
			switch (vProfile)
            {
                // Other role names pass through unchanged and are handed to FromString with
                // TRAINEE as the default.
                case "LEARNER":
                    vProfile = "TRAINEE";
                    break;
                case "ADMINISTRATOR":
                    vProfile = "TRAINER_MANAGER";
                    break;
            }
			// Anything other than "LEFT_HANDED" or "L", including an unknown value, becomes R.
			vLaterality = (vLaterality == "LEFT_HANDED" || vLaterality == "L") ? "L" : "R"; 

            // Replaces any fullname read from the JSON; a first name A and last name B give "A B".
            FullName = FirstName + " " + LastName;
            Profile = MbEnumTools.FromString<MbUserProfile>(vProfile, MbUserProfile.TRAINEE, false);
            Laterality = MbEnumTools.FromString<MbUserLaterality>(vLaterality, MbUserLaterality.R, false);
		}
    }
}
