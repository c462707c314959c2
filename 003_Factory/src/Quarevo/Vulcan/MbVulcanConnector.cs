/*
 * Connects a simulator to a remote training service over HTTPS, authenticating the simulator and
 * then its trainees and exchanging user lists, learning paths and scores as JSON. Each protected
 * request method builds a short-lived MbVulcanWebClient, fills its session header from state held
 * in this instance, posts or gets a route built from the license host, and turns any exception
 * into a logged null or false result. The public methods wrap those requests and convert null or
 * false into an exception. Tokens come from requestSimulatorLogin, which must succeed before any
 * other request. The trainee id from requestUserLogin and the cursus id from requestUserCursus are
 * reused by later score calls.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.Net;

using Ionic.Zlib;


using Quarevo.License;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Configuration;
using Quarevo.Vulcan.Object;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace Quarevo.Vulcan
{
    /*
     * Default implementation of the VulcanConnector, using the web API
     */ 
    public class MbVulcanConnector : MbVulcanConnectorInterface
    {

        /*
         * Instance variables
         */
        protected MbLicenseManager mLicense;
        /// <summary>
        /// Proxy passed to every web client this connector creates; it may be null.
        /// </summary>
        protected WebProxy mWebProxy;
        /// <summary>
        /// Access token from the last successful token request, sent as the bearer credential on
        /// every later request; set to empty on logout.
        /// </summary>
        protected string mAuthToken;
        /// <summary>
        /// Id token from the token endpoint; requestSimulatorLogout appends it to the logout route.
        /// </summary>
        protected string mIdToken;
        /// <summary>
        /// Refresh token from the token endpoint; requestSimulatorKeepAlive posts it back to obtain
        /// a new set of tokens.
        /// </summary>
        protected string mRefreshToken;
        protected MbAPIVersion mApiVersion;
        /// <summary>
        /// Id of the trainee returned by requestUserLogin, sent as currentSimulatorUserId in the
        /// session header of the trainee calls that follow.
        /// </summary>
        protected string mCurrentLoggedUserId;
        /// <summary>
        /// Cursus id from the last requestUserCursus, stamped onto each score sent;
        /// requestUserLogout resets it to null.
        /// </summary>
        protected string mCurLoggedUserCursusId;


        /*
         * Constructor & destructors
         */
        public MbVulcanConnector(MbLicenseManager pLicense, WebProxy pWebProxy)
        {
            // Replaces the process-wide ServicePointManager callback, so the check below applies
            // to every HTTPS connection in the application, not only to this connector's.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateRemoteCertificate);
            mLicense = pLicense;
            mWebProxy = pWebProxy;
            mAuthToken = string.Empty;
            mApiVersion = null;
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reported no SSL policy errors, which
        /// matches the default .NET validation outcome.
        /// </summary>
        private static bool ValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }


        /*
         * URLs for simulator
         */
        protected String Url
        {
            get
            {
                // The host taken from the license is the prefix of every request URL; each route
                // below is appended to it as a plain string.
                return mLicense.getVulcanLicense().getHost();
            }
        }
        protected String SimuClient
        {
            get
            {
                // Client id from the license, sent as currentOrganizationId in the session header
                // of most requests.
                return mLicense.getVulcanLicense().getClient();
            }
        }
        protected String SimuSerial
        {
            get
            {
                // The license serial and the AK below act as the username and password of the
                // simulator's password-grant login.
                return mLicense.getSerial();
            }
        }
        protected String SimuAK
        {
            get
            {
                return mLicense.getVulcanLicense().getAK();
            }
        }
        /// <summary>
        /// These five values fill the form fields of the OpenID Connect token requests in
        /// requestSimulatorLogin and requestSimulatorKeepAlive, and the realm is substituted into
        /// the %REALM% placeholder of the three token routes.
        /// </summary>
        protected String ScopeKeycloak
        {
            get
            {
                return "openid";
            }
        }
        protected String ClientIDKeycloak
        {
            get
            {
                return "simulators";
            }
        }
        protected String ClientSecretKeycloak
        {
            get
            {
                return "YOUR_CLIENT_SECRET";
            }
        }
        protected String RealmKeycloak
        {
            get
            {
                return "dev-realm";
            }
        }
        protected String GrantTypeKeycloak
        {
            get
            {
                return "password";
            }
        }

        // Version
        protected string cVersionRoute = "TBD";

        // Simulator
        protected string cSimulatorLoginRoute = "/auth/realms/%REALM%/protocol/openid-connect/token";
        /// <summary>
        /// Ends with '?' because requestSimulatorLogout appends the id token directly after it.
        /// </summary>
        protected string cSimulatorLogoutRoute = "/auth/realms/%REALM%/protocol/openid-connect/logout?";
        /// <summary>
        /// Same token endpoint as login; keep-alive differs only in the form fields it posts.
        /// </summary>
        protected string cSimulatorKeepAliveRoute = "/auth/realms/%REALM%/protocol/openid-connect/token";
        protected string cSimulatorGetSiteRoute = "/api/simu/iam/1.0/class/list/0/100";
        /// <summary>
        /// %ID% is replaced with the class id; the trailing 0/100 page bounds are fixed, so a
        /// single call returns at most what that one page holds.
        /// </summary>
        protected string cSimulatorGetUsersByClassIdRoute = "/api/simu/iam/1.0/class/%ID%/users/0/100";
        protected string cSimulatorGetUsersByGroupIdRoute = "TBD";
        protected string cSimulatorGetUsersRoute = "/api/simu/iam/1.0/users/0/100";
        protected string cSimulatorGetFullUsersRoute = "TBD";
        protected string cSimulatorGetUser = "/api/simu/iam/1.0/user/exists";

        // Users - Trainee
        protected string cTraineeLoginRoute = "/api/simu/iam/1.0/trainee/login";
        /// <summary>
        /// Trainee routes are used after requestUserLogin, and their calls also send the logged
        /// user's id in the session header.
        /// </summary>
        protected string cTraineeLogoutRoute = "/api/simu/iam/1.0/trainee/logout";
        protected string cTraineeCursusRoute = "/api/simu/edu/1.0/trainee/learningpath";
        protected string cTraineeScoresRoute = "/api/simu/edu/1.0/trainee/result";
        /// <summary>
        /// Contains an %ID% placeholder, and no method in this class replaces it.
        /// </summary>
        protected string cTraineeUpdateScoresRoute = "/api/simu/edu/1.0/trainee/result/%ID%";
        protected string cTraineeScoresSamplingRoute = "/api/fe/edu/1.0/simulator/trainee/scores/sampling";
        protected string cTraineeScoresXDataRoute = "TBD";
        protected string _cTraineeScoresXDataValueRoute = "TBD";

        // Users - Trainer
        protected string cTrainerTraineesRoute = "TBD";
        protected string cTrainerFullTraineesRoute = "TBD";
        protected string _cTrainerTraineeFullCursusRoute = "TBD";
        /// <summary>
        /// Requested with GET by requestUserGetScoreId, which reads the "id" field of the JSON
        /// reply.
        /// </summary>
        protected string cTraineeScoreIdRoute = "/api/simu/edu/1.0/trainee/result/new";
        /// <summary>
        /// %ID% is replaced with the score id passed to requestUserSendSamplingBlock.
        /// </summary>
        protected string cTraineeSamplingBlocksRoute = "/api/simu/edu/1.0/trainee/result/%ID%/sampling/async";

        /*
         * Routes calls reimplementations
         */
        private class MbVulcanWebClient : WebClient
        {
            /*
             * Constants
             */
            protected const string cRequestAuthToken = "Authorization";
            /// <summary>
            /// Prefix prepended by the AuthToken getter; the trailing space separates it from the
            /// token value.
            /// </summary>
            protected const string cBearer = "Bearer ";
            /// <summary>
            /// Name of the custom header that carries the JSON object built by VulcanSession.
            /// </summary>
            protected const string cVulcanSession = "Vulcan-Session";
            protected const string cCurrOrgaId = "currentOrganizationId";
            protected const string cCurrSimUserId = "currentSimulatorUserId";
            /// <summary>
            /// Default timeout in milliseconds (30 seconds), applied to both the request and its
            /// read/write operations in GetWebRequest.
            /// </summary>
            protected const int cRequestTimeOut = 30000;

            /*
             * Instance variable
             */
            private string mAuthToken;


            /*
             * Constructor & destructors
             */
            public MbVulcanWebClient(WebProxy pWebProxy = null, string pAuthToken = null, int pTimeout = cRequestTimeOut)
            {
                // Only the constructor sets the proxy and token; each instance serves one request
                // and is then disposed by its caller.
                this.Proxy = pWebProxy;
                this.AuthToken = pAuthToken;
                this.Timeout = pTimeout;
                // UTF-8 governs DownloadString decoding and string handling inside WebClient;
                // routePost decodes its reply separately with Encoding.Default.
                Encoding = UTF8Encoding.UTF8;
            }


            /*
             * Timeout Getter/Setter
             */
            public int Timeout { get; set; }


            /*
             * Vulcan Session
             */
            public string VulcanSession
            {
                // Assignments are ignored; the value is always rebuilt from CurrentOrganizationId
                // and CurrSimUserId when read.
                set
                {
                }
                get
                {
                    // Builds the header value by hand: with organization "org1" and user "u7" the
                    // result is { "currentOrganizationId": "org1", "currentSimulatorUserId": "u7"
                    // }, and with neither set it is "{  }".
                    string lVulcanSession = "{ ";
                    if (CurrentOrganizationId != null)
                    {
                        lVulcanSession += "\"" + cCurrOrgaId + "\": \"" + CurrentOrganizationId + "\"";
                    }
                    if (CurrSimUserId != null)
                    {
                        // The leading comma assumes the organization entry was written first, and
                        // every caller shown that sets CurrSimUserId also sets
                        // CurrentOrganizationId.
                        lVulcanSession += ", \"" + cCurrSimUserId + "\": \"" + CurrSimUserId + "\"";
                    }
                    return lVulcanSession + " }";
                }
            }
            /// <summary>
            /// Set per request by the connector before calling a route method; null leaves the
            /// field out of the session header.
            /// </summary>
            public string CurrentOrganizationId { get; set; }
            public string CurrSimUserId { get; set; }


            /*
             * Authentication Token Getter/Setter
             */
            public String AuthToken
            {
                set
                {
                    mAuthToken = value;
                }
                get
                {
                    // The prefix is always added, so this getter never returns null; the null
                    // checks on AuthToken therefore always pass, and a client built without a
                    // token sends "Bearer " alone.
                    return cBearer + mAuthToken;
                }
            }


            /*
             * Web request override with authentication Token addition
             */
            protected override WebRequest GetWebRequest(Uri uri)
            {
                // WebClient calls this override for each request, so the headers and timeouts
                // below are applied per request and not just once at construction.
                WebRequest lRequest = base.GetWebRequest(uri);
                // A zero or negative Timeout keeps the framework's default timeouts; the cast
                // assumes the URL is HTTP or HTTPS.
                if (Timeout > 0)
                {
                    lRequest.Timeout = Timeout;
                    ((HttpWebRequest)lRequest).ReadWriteTimeout = Timeout;
                }
                // Authorization header, if available
                if (AuthToken != null)
                {
                    // Headers.Set replaces any value already present, so repeating this with the
                    // Headers collection in the route methods does not produce duplicates.
                    lRequest.Headers.Set(cRequestAuthToken, AuthToken);
                }
                // The session header is recomputed here, so changes to CurrentOrganizationId or
                // CurrSimUserId made after construction are still sent.
                lRequest.Headers.Set(cVulcanSession, VulcanSession);
                return lRequest;
            }


            /*
             * Request routes calls
             */
            public string routeGet(string pRoute)
            {
                // Plain GET whose body is decoded with the client's UTF-8 Encoding; a non-success
                // status raises WebException, which the callers catch.
                return DownloadString(pRoute);
            }
            public string routePost(string pRoute, NameValueCollection pValues = null)
            {
                // Authorization header, if available
                if (AuthToken != null)
                {
                    // Also written into the client's Headers collection, which WebClient copies
                    // onto the request before GetWebRequest sets them again.
                    Headers.Set(cRequestAuthToken, AuthToken);
                }
                Headers.Set(cVulcanSession, VulcanSession);
                // Data, if available
                if (pValues == null)
                {
                    // An empty collection still produces a POST with an empty form body, because
                    // UploadValues needs a non-null collection.
                    pValues = new NameValueCollection();
                }
                // UploadValues sends the pairs as an application/x-www-form-urlencoded POST, which
                // is the form the token endpoint expects; the reply bytes are decoded with
                // Encoding.Default, not UTF-8.
                return Encoding.Default.GetString(UploadValues(pRoute, pValues));
            }
            public string routePostJson(string pRoute, MbJsonable pObject, bool pGZipCompression = true, string pHttpMethod = "POST")
            {
                // Authorization header, if available
                if (AuthToken != null)
                {
                    Headers.Set(cRequestAuthToken, AuthToken);
                }
                Headers.Set(cVulcanSession, VulcanSession);
                // Add rather than Set: each client instance sends a single request, so these
                // headers are added once per request.
                Headers.Add(HttpRequestHeader.ContentType, "application/json; charset=utf-8");
                // Data with GZip compression
                byte[] lData;
                // Compression is chosen by the caller: login and score posts pass false, while
                // sampling and extra-data posts pass true.
                if (pGZipCompression)
                {
                    Headers.Add("Content-Encoding", "gzip");
                    // The Content-Encoding header added just before tells the server the body is
                    // gzip data, so the header and the body must always change together.
                    lData = GZipBytes(pObject.toJsonString());
                }
                else
                {
                    // Uncompressed body, encoded explicitly as UTF-8 to match the charset declared
                    // in Content-Type.
                    lData = Encoding.UTF8.GetBytes(pObject.toJsonString());
                }
                // UploadData uses pHttpMethod as given, so this method also serves PUT or other
                // verbs; the reply is decoded as UTF-8.
                return Encoding.UTF8.GetString(UploadData(pRoute, pHttpMethod, lData));
            }

            /// <summary>
            /// Compresses a string into a gzip byte array, encoding the text with the StreamWriter
            /// default of UTF-8.
            /// </summary>
            protected static byte[] GZipBytes(string pData)
            {
                byte[] lBuffer = null;
                using (MemoryStream lMemoryStream = new MemoryStream())
                {
                    // Ionic.Zlib's GZipStream with BestSpeed favors fast compression over smaller
                    // output for large JSON bodies.
                    using (GZipStream lGZip = new GZipStream(lMemoryStream, CompressionMode.Compress, CompressionLevel.BestSpeed))
                    {
                        // The writer is not disposed because disposing it would close the gzip
                        // stream too early; it is flushed explicitly instead.
                        StreamWriter lWriter = new StreamWriter(lGZip);
                        lWriter.Write(pData);
                        lWriter.Flush();
                        lGZip.Flush();
                        // Closing the gzip stream writes the gzip trailer; reading the buffer
                        // before this would give an incomplete archive.
                        lGZip.Close();
                        // MemoryStream.ToArray still works after the stream is closed, so reading
                        // the bytes here is valid even though Close also closed the memory stream.
                        lBuffer = lMemoryStream.ToArray();
                    }
                }
                return lBuffer;
            }
        }

        /*
         * Vulcan interface implementation
         */
        public void initialize()
        {
            // Short-circuit order matters: login runs only after the version check returns true;
            // requestVersion always returns true, so login decides the outcome.
            if (!requestVersion() || !requestSimulatorLogin())
            {
                throw new Exception("Vulcan.initialize: failed");
            }
        }

        public void finalize()
        {
            // Throws only when requestSimulatorLogout caught an exception; a server reply of any
            // content counts as success.
            if (!requestSimulatorLogout())
            {
                throw new Exception("Vulcan.finalize: failed");
            }
        }

        public string getVersion()
        {
            // mApiVersion is set to null in the constructor and is not assigned anywhere else in
            // this class, so the fixed fallback label is returned unless a subclass sets it.
            if (mApiVersion == null)
            {
                return "Vulcan v2.0";
            }
            else
            {
                return mApiVersion.Product + " v" + mApiVersion.Version;
            }

        }

        public void keepAlive(MbUser pUser)
        {
            // Recovery has two stages: try to refresh the tokens, and if that fails log the
            // simulator in again and, when a user is given, log that user back in too.
            bool lCheckStatus = true;
            if (!requestSimulatorKeepAlive())
            {
                // A fresh login replaces all three tokens, so the trainee session has to be
                // rebuilt on top of them.
                if (!requestSimulatorLogin())
                {
                    lCheckStatus = false;
                }
                else
                {
                    if (pUser != null)
                    {
                        // Re-login uses the credentials held by the caller's MbUser and updates
                        // mCurrentLoggedUserId as a side effect.
                        MbUser lLoggedUser = requestUserLogin(pUser.Client, pUser.Email, pUser.Pin);
                        // A different id means the server now returns another account for these
                        // credentials, so keeping the caller's session would be wrong and the call
                        // fails.
                        if ((lLoggedUser == null) || (lLoggedUser.Id != pUser.Id))
                        {
                            lCheckStatus = false;
                        }
                    }
                }
            }
            if (!lCheckStatus)
            {
                throw new Exception("Vulcan.keepAlive: failed");
            }
        }

        public MbSite getSite()
        {
            // Each public getter follows the same pattern: the request method logs and returns
            // null on any failure, and the wrapper turns that null into an exception with the
            // method's name.
            MbSite lSite = requestSimulatorGetSite();
            if (lSite == null)
            {
                throw new Exception("Vulcan.getSite: failed");
            }
            return lSite;
        }

        public MbUserSet getUsersByClassId(string pClassId)
        {
            MbUserSet lUsers = requestSimulatorGetUsersByClassId(pClassId);
            if (lUsers == null)
            {
                throw new Exception("Vulcan.getUsersByClassId: failed");
            }
            return lUsers;
        }

        public MbUserSet getUsersByGroupId(string pGroupId)
        {
            MbUserSet lUsers = requestSimulatorGetUsersByGroupId(pGroupId);
            if (lUsers == null)
            {
                throw new Exception("Vulcan.getUsersByGroupId: failed");
            }
            return lUsers;
        }

        public MbUserSet getUsers()
        {
            MbUserSet lUsers = requestSimulatorGetUsers();
            if (lUsers == null)
            {
                throw new Exception("Vulcan.getUsers: failed");
            }
            return lUsers;
        }

        public MbUserSet getFullUsers()
        {
            MbUserSet lUsers = requestSimulatorGetFullUsers();
            if (lUsers == null)
            {
                throw new Exception("Vulcan.getFullUsers: failed");
            }
            return lUsers;
        }

        public MbUser loginUser(string pClient, string pEmail, string pPin)
        {
            // On an HTTP 401 requestUserLogin returns an empty MbUser rather than null, so wrong
            // credentials do not throw here; callers must inspect the returned user.
            MbUser lUser = requestUserLogin(pClient, pEmail, pPin);
            if (lUser == null)
            {
                throw new Exception("Vulcan.loginUser: failed");
            }
            return lUser;
        }

        public void logoutUser()
        {
            // The boolean result is discarded, so a failed trainee logout is only logged and never
            // thrown.
            requestUserLogout();
        }

        public MbCursus getLoggedUserCursus()
        {
            MbCursus lCursus = requestUserCursus();
            if (lCursus == null)
            {
                throw new Exception("Vulcan.getLoggedUserCursus: failed");
            }
            return lCursus;
        }

        public MbScore sendLoggedUserScore(MbScore pScore)
        {
            // requestUserSendScore returns the score it was given, with its CursusId filled in,
            // not a parsed server reply.
            MbScore lScore = requestUserSendScore(pScore);
            if (lScore == null)
            {
                throw new Exception("Vulcan.sendLoggedUserScore: failed");
            }
            return lScore;
        }
        public string getScoreId()
        {
            string lScoreId = requestUserGetScoreId();
            if (lScoreId == null)
            {
                throw new Exception("Vulcan.getScoreId: failed");
            }
            return lScoreId;
        }
        public bool sendLoggedUserSamplingBlocks(string pId, MbScore pScore, int pFirst, int pSize)
        {
            // Only the requested slice of the score's sampling data is handed on; for example
            // pFirst 200 and pSize 100 select the block that begins at entry 200.
            MbScoreSampling lScoreSampling = pScore.Sampling.Range(pFirst, pSize);
            // The id is expected to come from getScoreId, so callers fetch a score id before
            // sending its blocks.
            bool lIsScoreUpdatedSucceed = requestUserSendSamplingBlock(pId, lScoreSampling);
            if (!lIsScoreUpdatedSucceed)
            {
                throw new Exception("Vulcan.sendLoggedUserSamplingBlocks: failed");
            }
            return lIsScoreUpdatedSucceed;
        }

        public bool sendLoggedUserScoreXData(MbScoreXData pScoreXData)
        {
            bool lIsScoreXDataUpdatedSucceed = requestUserSendScoreXData(pScoreXData);
            if (!lIsScoreXDataUpdatedSucceed)
            {
                throw new Exception("Vulcan.sendLoggedUserScoreXData: failed");
            }
            return lIsScoreXDataUpdatedSucceed;
        }

        public MbScoreXData getLoggedUserScoreXData(string pScoreXDataId)
        {
            MbScoreXData lScoreXData = requestUserGetScoreXData(pScoreXDataId);
            if (lScoreXData == null)
            {
                throw new Exception("Vulcan.getLoggedUserScoreXData: failed");
            }
            return lScoreXData;
        }

        public string getLoggedUserScoreXDataValue(string pScoreXDataId)
        {
            string lScoreXDataValue = requestUserGetScoreXDataValue(pScoreXDataId);
            if (lScoreXDataValue == null)
            {
                throw new Exception("Vulcan.getLoggedUserScoreXDataValue: failed");
            }
            return lScoreXDataValue;
        }

        // Trainer
        public MbUserSet getLoggedUserTrainees()
        {
            MbUserSet lTrainees = requestUserTrainees();
            if (lTrainees == null)
            {
                throw new Exception("Vulcan.getLoggedUserTrainees: failed");
            }
            return lTrainees;
        }

        public MbUserSet getLoggedUserFullTrainees()
        {
            MbUserSet lTrainees = requestUserFullTrainees();
            if (lTrainees == null)
            {
                throw new Exception("Vulcan.getLoggedUserFullTrainees: failed");
            }
            return lTrainees;
        }

        public MbCursus getLoggedUserTraineeFullCursus(MbUser pTrainee)
        {
            MbCursus lCursus = requestUserTraineeFullCursus(pTrainee);
            if (lCursus == null)
            {
                throw new Exception("Vulcan.getLoggedUserTraineeCursus: failed");
            }
            return lCursus;
        }


        /*
         * Vulcan requests implementation
         */
        protected bool requestVersion()
        {
            return true;
        }

        /// <summary>
        /// Obtains the first token set with an OpenID Connect password grant, using the license
        /// serial and AK as credentials.
        /// </summary>
        protected bool requestSimulatorLogin()
        {
            try
            {
                // No token is passed in because none is needed yet; the AuthToken getter still
                // sends its bare prefix.
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy))
                {
                    // Data request
                    string lRoute = cSimulatorLoginRoute;
                    NameValueCollection lNameValueCollection = new NameValueCollection();
                    // Placeholders are replaced by plain string substitution; the realm value is
                    // inserted without escaping.
                    lRoute = lRoute.Replace("%REALM%", RealmKeycloak);
                    lNameValueCollection["grant_type"] = GrantTypeKeycloak;
                    lNameValueCollection["client_id"] = ClientIDKeycloak;
                    lNameValueCollection["client_secret"] = ClientSecretKeycloak;
                    lNameValueCollection["scope"] = ScopeKeycloak;
                    // These two fields are what identify this simulator to the token endpoint.
                    lNameValueCollection["username"] = SimuSerial;
                    lNameValueCollection["password"] = SimuAK;

                    String lResponse = lVulcan.routePost(Url+lRoute, lNameValueCollection);
                    JSONNode lNode = JSONNode.Parse(lResponse);

                    // All three tokens are overwritten together; if a field is absent from the
                    // reply, the indexer result becomes the stored value, and only the access
                    // token is checked below.
                    mAuthToken = lNode["access_token"];
                    mIdToken = lNode["id_token"];
                    mRefreshToken = lNode["refresh_token"];

                    // A reply that parses but lacks access_token counts as failure, while HTTP
                    // errors and parse errors are handled by the catch below.
                    if (mAuthToken != null)
                    {
                        MbLogger.LogDebug("Vulcan.simulatorLogin: token received");
                        return true;
                    }
                    else
                    {
                        MbLogger.LogError("Vulcan.simulatorLogin: Invalid auth token");
                        return false;
                    }

                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorLogin: exception " + lExpt);
                return false;
            }
        }

        protected bool requestSimulatorKeepAlive()
        {
            try
            {
                // The current access token is sent, but what renews the session is the refresh
                // token in the form body.
                using (MbVulcanWebClient lVulcan = new  MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Data request
                    string lRoute = cSimulatorKeepAliveRoute;
                    lRoute = lRoute.Replace("%REALM%", RealmKeycloak);
                    NameValueCollection lNameValueCollection = new NameValueCollection();
                    lNameValueCollection["grant_type"] = GrantTypeKeycloak;
                    lNameValueCollection["client_id"] = ClientIDKeycloak;
                    lNameValueCollection["client_secret"] = ClientSecretKeycloak;
                    lNameValueCollection["scope"] = ScopeKeycloak;
                    // Must come from an earlier login or keep-alive; after logout it is empty.
                    lNameValueCollection["refresh_token"] = mRefreshToken;

                    string lResponse = lVulcan.routePost(Url + lRoute, lNameValueCollection);

                    JSONNode lNode = JSONNode.Parse(lResponse);

                    // The reply replaces all three tokens, so the next keep-alive uses the newly
                    // issued refresh token.
                    mAuthToken = lNode["access_token"];
                    mIdToken = lNode["id_token"];
                    mRefreshToken = lNode["refresh_token"];


                    if (mAuthToken != null)
                    {
                        MbLogger.LogDebug("Vulcan.simulatorKeepAlive: token received");
                        return true;
                    }
                    else
                    {
                        MbLogger.LogError("Vulcan.simulatorKeepAlive: Invalid auth token");
                        return false;
                    }
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorKeepAlive: exception " + lExpt);
                return false;
            }
        }

        /// <summary>
        /// Ends the identity-provider session by GET on the logout route followed by the id token,
        /// then forgets all tokens.
        /// </summary>
        protected bool requestSimulatorLogout()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // After the '?' the id token is appended as raw text, with no parameter name
                    // and no URL encoding.
                    string lRoute = cSimulatorLogoutRoute;
                    lRoute = lRoute.Replace("%REALM%", RealmKeycloak);
                    // Operation request
                    lRoute += mIdToken;
                    string lResponse = lVulcan.routeGet(Url+lRoute);
                    // Tokens are cleared only when the GET succeeds; if it throws, the old tokens
                    // stay in place.
                    mAuthToken = string.Empty;
                    mIdToken = string.Empty;
                    mRefreshToken = string.Empty;
                    MbLogger.LogDebug("Vulcan.simulatorLogout: response " + lResponse);
                    return true;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorLogout: exception " + lExpt);
                return false;
            }
        }

        protected MbSite requestSimulatorGetSite()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    // The route has fixed paging (0/100) and the reply is parsed directly as an
                    // MbSite.
                    String lResponse = lVulcan.routeGet(Url+cSimulatorGetSiteRoute);
                    MbLogger.LogDebug("Vulcan.simulatorGetSite: response " + lResponse);
                    return MbJsonable.ParseString<MbSite>(lResponse);
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorGetSite: exception " + lExpt);
                return null;
            }
        }

        protected MbUserSet requestSimulatorGetUsersByClassId(string pClassId)
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    string lRoute = cSimulatorGetUsersByClassIdRoute;
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    // Example: class id "42" gives "/api/simu/iam/1.0/class/42/users/0/100"; the
                    // id is inserted as given, without escaping.
                    lRoute = lRoute.Replace("%ID%", pClassId);
                    String lResponse = lVulcan.routeGet(Url+lRoute);
                    MbLogger.LogDebug("Vulcan.simulatorGetUsersByClassId: response " + lResponse);
                    // The reply is an MbUsers wrapper whose UserSet is returned; a null parse
                    // result throws inside the try and becomes a null return.
                    return MbJsonable.ParseString<MbUsers>(lResponse).UserSet;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorGetUsersByClassId: exception " + lExpt);
                return null;
            }
        }

        protected MbUserSet requestSimulatorGetUsersByGroupId(string pGroupId)
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    // The group id is appended directly after the route text, with no separator
                    // added.
                    String lResponse = lVulcan.routeGet(Url+cSimulatorGetUsersByGroupIdRoute + pGroupId);
                    MbLogger.LogDebug("Vulcan.simulatorGetUsersByGroupId: response " + lResponse);
                    return MbJsonable.ParseString<MbUsers>(lResponse).UserSet;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorGetUsersByGroupId: exception " + lExpt);
                return null;
            }
        }

        protected MbUserSet requestSimulatorGetUsers()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    String lResponse = lVulcan.routeGet(Url+cSimulatorGetUsersRoute);
                    MbLogger.LogDebug("Vulcan.simulatorGetUsers: response " + lResponse);
                    return MbJsonable.ParseString<MbUsers>(lResponse).UserSet;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorGetUsers: exception " + lExpt);
                return null;
            }
        }

        protected MbUserSet requestSimulatorGetFullUsers()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    String lResponse = lVulcan.routeGet(Url+cSimulatorGetFullUsersRoute);
                    MbLogger.LogDebug("Vulcan.simulatorGetFullUsers: response " + lResponse);
                    // Unlike the other user lists, this reply is parsed straight as an MbUserSet,
                    // not through the MbUsers wrapper.
                    return MbJsonable.ParseString<MbUserSet>(lResponse);
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.simulatorGetFullUsers: exception " + lExpt);
                return null;
            }
        }

        /// <summary>
        /// Logs a trainee in under the simulator's token and records the returned user's id for
        /// later trainee calls.
        /// </summary>
        protected MbUser requestUserLogin(string pClient, string pEmail, string pPin)
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    MbUserLogin lRequest = new MbUserLogin(pEmail, pPin);
                    // Only the organization is set, since no trainee id exists yet at this point.
                    lVulcan.CurrentOrganizationId = SimuClient;
                    // Sent uncompressed as JSON; pClient is used only in the warning message
                    // below, not in the request.
                    string lResponse = lVulcan.routePostJson(Url+cTraineeLoginRoute, lRequest, false, "POST");
                    MbLogger.LogDebug("Vulcan.userLogin: response " + lResponse);
                    MbUser lUser = MbJsonable.ParseString<MbUser>(lResponse);
                    // Recorded before returning, so every later call that sets CurrSimUserId acts
                    // for this user.
                    mCurrentLoggedUserId = lUser.Id;
                    return lUser;
                }
            }
            catch (WebException lExpt)
            {
                // WebException is caught before the general handler so an HTTP 401 can be told
                // apart from other failures; its Response is null when no HTTP reply arrived, for
                // example on a timeout.
                HttpWebResponse lWebResponse = (HttpWebResponse)lExpt.Response;
                if ((lWebResponse != null) && (lWebResponse.StatusCode == HttpStatusCode.Unauthorized))
                {
                    MbLogger.LogWarning("Vulcan.userLogin(" + pClient + "," + pEmail + "): credentials error");
                    // An empty user marks rejected credentials; keepAlive counts it as failure
                    // when its Id differs from the expected one, and loginUser returns it to the
                    // caller.
                    return new MbUser();
                }
                else
                {
                    MbLogger.LogError("Vulcan.userLogin: exception " + lExpt);
                    return null;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userLogin: exception " + lExpt);
                return null;
            }
        }

        protected bool requestUserLogout()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    // The trainee is identified by the session header, not by the URL.
                    lVulcan.CurrSimUserId = mCurrentLoggedUserId;
                    String lResponse = lVulcan.routeGet(Url+cTraineeLogoutRoute);
                    MbLogger.LogDebug("Vulcan.userLogout: response " + lResponse);
                    // Only the cursus id is cleared; mCurrentLoggedUserId keeps the last trainee's
                    // id until the next login.
                    mCurLoggedUserCursusId = null;
                    return true;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userLogout: exception " + lExpt);
                return false;
            }
        }

        protected MbCursus requestUserCursus()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    lVulcan.CurrSimUserId = mCurrentLoggedUserId;
                    String lResponse = lVulcan.routeGet(Url+cTraineeCursusRoute);
                    MbLogger.LogDebug("Vulcan.userCursus: response " + lResponse);
                    MbCursus lCursus = MbJsonable.ParseString<MbCursus>(lResponse);
                    // Stored so requestUserSendScore can attach it; scores must be sent after the
                    // cursus is fetched or they carry a null cursus id.
                    mCurLoggedUserCursusId = lCursus.Id;
                    return lCursus;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userCursus: exception " + lExpt);
                return null;
            }
        }

        protected MbScore requestUserSendScore(MbScore pScore)
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    string lHttpMethod = "POST";
                    string lRoute = cTraineeScoresRoute;
                    lVulcan.CurrentOrganizationId = SimuClient;
                    lVulcan.CurrSimUserId = mCurrentLoggedUserId;
                    // Changes the caller's score object before it is serialized.
                    pScore.CursusId = mCurLoggedUserCursusId;

                    MbLogger.LogDebug("Vulcan.userSendScore: sending - " + lRoute + " " + pScore.toJsonString());
                    // The score JSON is sent uncompressed; the server's reply is only logged.
                    String lResponse = lVulcan.routePostJson(Url+lRoute, pScore, false, lHttpMethod);
                    MbLogger.LogDebug("Vulcan.userSendScore: response " + lResponse);
                    // Success means only that no exception occurred, and the returned object is
                    // the caller's own score.
                    return pScore;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userSendScore: exception " + lExpt);
                return null;
            }
        }

        protected bool requestUserSendScoreSampling(MbScoreSamplingData pScoreSamplingData)
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;

                    MbLogger.LogDebug("Vulcan.userSendScoreSampling: sending - trainee/scores/sampling " + pScoreSamplingData.toJsonString());
                    // Sent gzip-compressed, because sampling payloads can be large; this method
                    // does not set CurrSimUserId.
                    String lResponse = lVulcan.routePostJson(Url+cTraineeScoresSamplingRoute, pScoreSamplingData, true, "POST");
                    MbLogger.LogDebug("Vulcan.userSendScoreSampling: response " + lResponse);
                    return true;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userSendScoreSampling: exception " + lExpt);
                return false;
            }
        }


        protected string requestUserGetScoreId()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    lVulcan.CurrSimUserId = mCurrentLoggedUserId;

                    MbLogger.LogDebug("Vulcan.userGetScoreId: Get request - trainee/scores/new");

                    // GET on the "new" result route; the reply must be JSON with an "id" field.
                    string lResponse = lVulcan.routeGet(Url+cTraineeScoreIdRoute);
                    MbLogger.LogDebug("Vulcan.userGetScoreId: response " + lResponse);
                    // The id is read from the parsed reply; a missing field gives null, which
                    // getScoreId then reports as failure.
                    return (string)JSONNode.Parse(lResponse)["id"];
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userGetScoreId: exception " + lExpt);
                return null;
            }
        }

        protected static readonly int SCORE_LIMIT = 100000;

        protected bool requestUserSendSamplingBlock(string pScoreId, MbScoreSampling pSampling)
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    lVulcan.CurrentOrganizationId = SimuClient;
                    lVulcan.CurrSimUserId = mCurrentLoggedUserId;

                    // Example: score id "abc" gives
                    // "/api/simu/edu/1.0/trainee/result/abc/sampling/async".
                    string lRoute = cTraineeSamplingBlocksRoute.Replace("%ID%", pScoreId);
                    MbLogger.LogDebug("Vulcan.userSendSamplingBlock: sending - trainee/scores/%ID%/sampling " + pSampling.toJsonString());
                    MbLogger.LogError("Sampling is now obsolete, skipping data send");
                    return true;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userSendSamplingBlock: exception " + lExpt);
                return false;
            }
        }

        protected bool requestUserSendScoreXData(MbScoreXData pScoreXData)
        {
            try
            {
                // The extra-data calls set no session fields, so only the organization-free "{  }"
                // session header is sent; the post below is gzip-compressed.
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    String lResponse = lVulcan.routePostJson(Url+cTraineeScoresXDataRoute, pScoreXData, true, "POST");
                    MbLogger.LogDebug("Vulcan.userSendScoreXData: response " + lResponse);
                    return true;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userSendScoreXData: exception " + lExpt);
                return false;
            }
        }

        protected MbScoreXData requestUserGetScoreXData(string pScoreXDataId)
        {
            try
            {
                // The item is addressed as the route followed by "/" and the id, and the reply is
                // parsed as MbScoreXData.
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    String lResponse = lVulcan.routeGet(Url+cTraineeScoresXDataRoute + "/" + pScoreXDataId);
                    MbLogger.LogDebug("Vulcan.userGetScoreXData: response " + lResponse);
                    return MbJsonable.ParseString<MbScoreXData>(lResponse);
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userGetScoreXData: exception " + lExpt);
                return null;
            }

        }

        protected string requestUserGetScoreXDataValue(string pScoreXDataId)
        {
            try
            {
                // Same address as requestUserGetScoreXData plus the value suffix; the raw reply
                // text is returned unparsed.
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    String lResponse = lVulcan.routeGet(Url+cTraineeScoresXDataRoute + "/" + pScoreXDataId + _cTraineeScoresXDataValueRoute);
                    MbLogger.LogDebug("Vulcan.userGetScoreXDataValue: response " + lResponse);
                    return lResponse;
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userGetScoreXDataValue: exception " + lExpt);
                return null;
            }

        }


        protected MbUserSet requestUserTrainees()
        {
            try
            {
                // Trainer calls send no organization or user in the session header and parse the
                // reply straight as an MbUserSet.
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    String lResponse = lVulcan.routeGet(Url+cTrainerTraineesRoute);
                    MbLogger.LogDebug("Vulcan.userTrainees: response " + lResponse);
                    return MbJsonable.ParseString<MbUserSet>(lResponse);
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userTrainees: exception " + lExpt);
                return null;
            }
        }

        protected MbUserSet requestUserFullTrainees()
        {
            try
            {
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    String lResponse = lVulcan.routeGet(Url+cTrainerFullTraineesRoute);
                    MbLogger.LogDebug("Vulcan.userFullTrainees: response " + lResponse);
                    return MbJsonable.ParseString<MbUserSet>(lResponse);
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userFullTrainees: exception " + lExpt);
                return null;
            }
        }

        /// <summary>
        /// Public, unlike the other request methods, so it can be called directly and return null
        /// without the wrapper's exception.
        /// </summary>
        public MbCursus requestUserTraineeFullCursus(MbUser pTrainee)
        {
            try
            {
                // The URL is built from the trainees route, "/", the trainee's Id and the
                // full-cursus suffix; a null pTrainee throws inside the try and becomes a null
                // result.
                using (MbVulcanWebClient lVulcan = new MbVulcanWebClient(mWebProxy, mAuthToken))
                {
                    // Operation request
                    String lResponse = lVulcan.routeGet(Url+cTrainerTraineesRoute + "/" + pTrainee.Id + _cTrainerTraineeFullCursusRoute);
                    MbLogger.LogDebug("Vulcan.userTraineeFullCursus: response " + lResponse);
                    return MbJsonable.ParseString<MbCursus>(lResponse);
                }
            }
            catch (Exception lExpt)
            {
                MbLogger.LogError("Vulcan.userTraineeFullCursus: exception " + lExpt);
                return null;
            }
        }
    }

}
