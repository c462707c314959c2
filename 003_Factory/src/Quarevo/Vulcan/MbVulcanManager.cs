using Quarevo.License;
using Quarevo.Logger;
using Quarevo.Configuration;
using Quarevo.Tools;
using System;
using System.Net;

namespace Quarevo.Vulcan
{
    using Object;

    /// <summary>
    /// Class to manage Vulcan requests
    /// </summary>
    public class MbVulcanManager : MbIConfigurable
    {
        /// <summary>
        /// The license manager, to know which types of Vulcan connections can be made
        /// </summary>
        protected MbLicenseManager mLicense;

        /// <summary>
        /// The interface to communicate with Vulcan
        /// </summary>
        protected MbVulcanConnectorInterface mCom;

        /// <summary>
        /// Net connection state
        /// </summary>
        protected bool mConnected;

        /// <summary>
        /// The user set
        /// </summary>
        protected MbUserSet mUsers;

        /// <summary>
        /// The currently logged user
        /// </summary>
        protected MbUser mLoggedUser;

        /// <summary>
        /// The site data file name (for offline use)
        /// </summary>
        protected string mOfflineSite;

        /// <summary>
        /// The users data file name (for offline use)
        /// </summary>
        protected string mOfflineUsers;

        /// <summary>
        /// The cursus data file name (for offline use)
        /// </summary>
        protected string mOfflineCursus;

        /// <summary>
        /// The last error code
        /// </summary>
        protected ErrorCode mLastErrorCode = ErrorCode.NONE;

        /// <summary>
        /// The proxy to use for web requests
        /// </summary>
        protected MbWebProxy mProxy;

        /// <summary>
        /// Vulcan Error codes
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Values stored in mLastErrorCode; NONE is never stored by resetAfterError, so the
            /// last real failure stays readable after a normal stop.
            /// </summary>
            INIT,
            KEEP_ALIVE,
            LOGIN,
            LOGOUT,
            CURSUS,
            SAMPLING,
            SCORE,
            SITE,
            USER,
            OTHER,
            NONE
        };

        /// <summary>
        /// Builds the object with a license
        /// </summary>
        public MbVulcanManager(MbLicenseManager pLicense, MbConfiguration pConfig)
        {
            // Start disconnected with no communication object; only startConnection sets
            // mConnected to true.
            mConnected = false;
            mLicense = pLicense;
            mCom = null;
            loadConfiguration(pConfig);

            MbLogger.LogInfo("Vulcan manager built");
            // Runs after loadConfiguration and reads the license, so a null license throws here
            // even if configuration loaded.
            MbLogger.LogInfo("Current loopback address is : " + IPAddress.Loopback + " , current IP address is " + MbUtilities.GetLocalIPAddress() + " and Vulcan url is " + pLicense.getVulcanLicense().getHost() + " [" + pLicense.getVulcanLicense().getMode() + "]");
        }

        /// <summary>
        /// Update the configuration
        /// </summary>
        public void updateConfiguration(MbConfiguration pConfig)
        {
        }

        /// <summary>
        /// Load the configuration
        /// </summary>
        public void loadConfiguration(MbConfiguration pConfig)
        {
            // A default proxy is built first so mProxy is never null, even when no configuration
            // is given and startConnection later reads mProxy.Object.
            mProxy = new MbWebProxy();
            if(pConfig != null)
            {                
                MbLogger.LogInfo("Loading database informations");
                // Offline file names are the assets directory joined to the configured names; with
                // a null configuration they stay null and the offline communication gets null
                // paths.
                mOfflineSite = MbUtilities.GetAssetsDirectory() + pConfig.getKeyValue("Database", "vulcanOfflineSite");
                mOfflineUsers = MbUtilities.GetAssetsDirectory() + pConfig.getKeyValue("Database", "vulcanOfflineUsers");
                mOfflineCursus = MbUtilities.GetAssetsDirectory() + pConfig.getKeyValue("Database", "vulcanOfflineCursus");

                MbLogger.LogInfo("Loading PROXY informations");
                mProxy = new MbWebProxy(pConfig.getKeyValue("Network", "proxyUrl"), pConfig.getKeyValue("Network", "proxyLogin"), pConfig.getKeyValue("Network", "proxyPassword"));
                if(mProxy.IsEnabled)
                {
                    if(mProxy.IsCredentialsEnabled)
                        MbLogger.LogInfo("PROXY defined: '" + mProxy.Url + "' ['" + mProxy.Login + "'/'********']");
                    else
                        MbLogger.LogInfo("PROXY defined: '" + mProxy.Url + "'");
                }
                else
                {
                    MbLogger.LogInfo("No PROXY defined");
                }
            }                        
        }

        /// <summary>
        /// Tells if the connection is available
        /// </summary>
        /// <returns>True if so</returns>
        public bool isConnected()
        {
            return mConnected;
        }

        /// <summary>
        /// Get the error code of the last error
        /// </summary>
        /// <returns></returns>
        public ErrorCode getErrorCode()
        {
            return mLastErrorCode;
        }

        /// <summary>
        /// Tells if the manager is using a cloud database
        /// </summary>
        /// <returns>True if so</returns>
        public bool isOnCloud()
        {
            return mLicense.getVulcanLicense().isOnCloud();
        }

        /// <summary>
        /// Tells if the manager is using a local database
        /// </summary>
        /// <returns>True if so</returns>
        public bool isLocal()
        {
            return !isOnCloud();
        }

        /// <summary>
        /// Tells the operating mode (online or offline)
        /// </summary>
        /// <returns></returns>
        public MbVulcanMode getMode()
        {
            return mLicense.getVulcanLicense().getMode();
        }

        /// <summary>
        /// Start the connection
        /// </summary>
        /// <returns>True if started</returns>
        public bool startConnection()
        {
            try
            {
                // Creating the connector or initializing may throw; the catch below then clears
                // mCom and falls through to the offline fallback.
                mCom = new MbVulcanCom(new MbVulcanConnector(mLicense, mProxy.Object));
                // initializeCom always returns true, so the else branch is reached only if that
                // changes.
                if (initializeCom())
                {
                    mConnected = true;
                    MbLogger.LogInfo("VulcanManager: Using " + mCom.getVersion());
                }
                else
                {
                    MbLogger.LogError("VulcanManager: Failed to initialize with : " + mCom.getVersion() + " at " + mLicense.getVulcanLicense().getHost());
                }
            }
            catch (Exception e)
            {
                // Exception details are logged before mCom is cleared, so resetAfterError does not
                // finalize a half-built connection.
                MbLogger.LogError("VulcanManager: Initialize failed (" + e + ").");
                mCom = null;
                mConnected = false;
            }

            // offline Vulcan communication in quite absolute
            if (mConnected)
            {
                // Only a successful online start returns true; every other path leaves the manager
                // on offline files and returns false.
                return true;
            }

            // last resort
            MbLogger.LogWarning("VulcanManager: No Vulcan database connection available. Using offline one");
            // Records INIT as the last error and swaps in the offline communication, which also
            // clears users and the logged user.
            resetAfterError(ErrorCode.INIT);
            return false;
        }

        /// <summary>
        /// Stop the connection
        /// </summary>
        public void stopConnection()
        {
            // NONE keeps the previous error code and still switches to the offline communication,
            // so a stopped manager keeps serving offline data.
            resetAfterError(ErrorCode.NONE);
        }

        /// <summary>
        /// Activate the API
        /// </summary>
        /// <returns></returns>
        public bool keepAlive()
        {
            // no need if disconnected
            if (!mConnected)
            {
                // While offline there is nothing to refresh, so this counts as success.
                return true;
            }

            try
            {
                mCom.keepAlive(mLoggedUser);
                return true;
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: keepAlive failed (" + e + ").");
                // A failed keep-alive drops the online link and the logged user; callers must log
                // in again against offline data.
                resetAfterError(ErrorCode.KEEP_ALIVE);
                return false;
            }
        }

        /// <summary>
        /// Login a user
        /// </summary>
        /// <param name="pId">The user name</param>
        /// <param name="pPassword">The user password</param>
        /// <returns>True if the login op succeeded</returns>
        protected bool loginUser(string pId, string pPassword)
        {
            // default
            resetLoggedUserCache();

            // adjust
            try
            {
                // The first user with a matching id decides the result; later duplicates with the
                // same id are never checked.
                foreach (MbUser user in mUsers)
                {
                    if (user.Id == pId)
                    {
                        if (user.Pin == pPassword)
                        {
                            if (user.isLocal())
                            {
                                // accept local user
                                mLoggedUser = user;
                                MbLogger.LogInfo("VulcanManager: Check user login succeeded for LOCAL user [Name: " + user.FullName + " - ID: " + pId + "].");
                                return true;
                            }
                            else
                            {
                                // Vulcan check for other users
                                MbUser lVulcanUser = mCom.loginUser(user.Client, user.Email, user.Pin);
                                // The service signals a refused login by a user whose Id is empty
                                // rather than by an exception.
                                if (lVulcanUser.Id == string.Empty)
                                {
                                    mLoggedUser = null;
                                    MbLogger.LogError("VulcanManager: Check user login failed for user [Name: " + user.FullName + " - ID: " + pId + "]. Wrong password typed.");
                                    return false;
                                }
                                else
                                {
                                    // The logged user becomes the object returned by the service,
                                    // not the entry from mUsers, so its profile and data come from
                                    // the service.
                                    mLoggedUser = lVulcanUser;
                                    MbLogger.LogInfo("VulcanManager: Check user login succeeded for user [Name: " + user.FullName + " - ID: " + pId + "].");
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            MbLogger.LogError("VulcanManager: Check user login failed for user [Name: " + user.FullName + " - ID: " + pId + "]. Wrong password typed.");
                            return false;
                        }
                    }
                }
                MbLogger.LogError("VulcanManager: Check user login failed for user [ID: " + pId + "]. User not found or .");
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: Check user login failed (" + e + ").");
                // Any exception during login drops the online link; the offline communication is
                // used from then on.
                resetAfterError(ErrorCode.LOGIN);
            }
            return false;
        }        

        /// <summary>
        /// Store data of going out
        /// </summary>
        protected bool logoutUser()
        {
            // Vulcan storage (even for local (not done for offline version))
            try
            {
                // Local users never opened a session on the service, so only non-local users are
                // logged out there.
                if (!isLoggedUserLocal())
                {
                    mCom.logoutUser();
                }
                // The cache is cleared only after a successful logout; on failure resetAfterError
                // clears it instead.
                resetLoggedUserCache();
                return true;
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: Log out failed (" + e + ").");
                resetAfterError(ErrorCode.LOGOUT);
            }

            return false;
        }

        /// <summary>
        /// Get the cursus of the currently logged in user
        /// </summary>
        /// <returns>The last cursus; or NULL otherwise</returns>
        protected MbCursus getLoggedUserCursus(MbSimulator pSimulator)
        {
            try
            {
                MbCursus lCursus;

                // Local users have no cursus on the service; an empty cursus is returned instead
                // of calling the offline communication, which would throw.
                if (isLoggedUserLocal())
                {
                    // always empty (raise exception in mode offline)
                    lCursus = new MbCursus();
                }
                else
                {
                    lCursus = mCom.getLoggedUserCursus();
                }

                // update simulator
                if (pSimulator != null && !lCursus.Ordered)
                {
                    lCursus.filterExercisesBySimulatorId(pSimulator);
                }                
                // assign cursus to user as LastExercise
                if (hasLoggedUser())
                {
                    // Without a logged user the cursus is still returned but stored nowhere.
                    mLoggedUser.assignCursus(lCursus);
                }
                return lCursus;
            }
            catch (Exception e)
            {
                // Unlike the other calls, a failure here leaves the connection in place and only
                // returns null.
                MbLogger.LogError("VulcanManager: get logged user cursus failed (" + e + ").");
            }
            return null;
        }

        /// <summary>
        /// Send the score of the last cursus used
        /// </summary>
        protected MbScore sendLoggedUserScore(MbScore pScore)
        {
            try
            {
                // Scores are sent only for a logged non-local user whose profile is the default
                // value or TRAINER.
                if (!isLoggedUserLocal() && mLoggedUser != null && (mLoggedUser.Profile == default(MbUserProfile) || mLoggedUser.Profile == MbUserProfile.TRAINER))
                {
                    return mCom.sendLoggedUserScore(pScore);
                }
                else
                {
                    MbLogger.LogWarning("VulcanManager: send logged user score is forbidden for local user or when its profile is not TRAINEE - skip it");
                    // The skipped case returns the given score unchanged, so callers cannot tell a
                    // skip from a send by the result alone; null means the send threw.
                    return pScore;
                }
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: send logged user score failed (" + e + ").");
                // This failure is recorded as CURSUS, not SCORE.
                resetAfterError(ErrorCode.CURSUS);
            }

            return null;
        }

        /// <summary>
        /// Send the score sampling blocks of the last cursus used
        /// </summary>
        protected bool sendLoggedUserSamplingBlocks(string pId, MbScore pScore, int pFirst, int pSize)
        {
            try
            {
                // Same profile rule as for scores; a skipped upload returns false like a failed
                // one.
                if (!isLoggedUserLocal() && mLoggedUser != null && (mLoggedUser.Profile == default(MbUserProfile) || mLoggedUser.Profile == MbUserProfile.TRAINER))
                {
                    return mCom.sendLoggedUserSamplingBlocks(pId, pScore, pFirst, pSize);
                }
                else
                {
                    MbLogger.LogWarning("VulcanManager: send logged user sampling blocks is forbidden for local user or when its profile is not TRAINEE - skip it");
                }
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: send logged user sampling blocks failed (" + e + ").");
                resetAfterError(ErrorCode.SAMPLING);
            }

            return false;
        }

        /// <summary>
        /// Send the score extended data of the last cursus used
        /// </summary>
        protected bool sendLoggedUserScoreXData(MbScoreXData pScoreXData)
        {
            try
            {
                if (!isLoggedUserLocal() && mLoggedUser != null && (mLoggedUser.Profile == default(MbUserProfile) || mLoggedUser.Profile == MbUserProfile.TRAINER))
                {
                    return mCom.sendLoggedUserScoreXData(pScoreXData);
                }
                else
                {
                    MbLogger.LogWarning("VulcanManager: send logged user score extended data is forbidden for local user or when its profile is not TRAINEE - skip it");
                    // A skipped upload of extended data counts as success, unlike the sampling
                    // blocks.
                    return true;
                }
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: send logged user score extended data failed (" + e + ").");
                resetAfterError(ErrorCode.SCORE);                
            }

            return false;
        }

        /// <summary>
        /// Get extended data details of the last cursus used
        /// </summary>
        protected MbScoreXData getLoggedUserScoreXData(string pScoreXDataId)
        {
            try
            {
                // Local users get an empty object; null is returned only when the call throws.
                if (isLoggedUserLocal())
                {
                    // always empty (raise exception in mode offline)
                    return new MbScoreXData();
                }
                return mCom.getLoggedUserScoreXData(pScoreXDataId);
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: get logged user score extended data failed (" + e + ").");
                resetAfterError(ErrorCode.SCORE);                               
            }

            return null;
        }

        /// <summary>
        /// Get extended data value of the last cursus used
        /// </summary>
        protected string getLoggedUserScoreXDataValue(string pScoreXDataId)
        {
            try
            {
                // Local users get an empty string; null means the call threw.
                if (isLoggedUserLocal())
                {
                    // always empty (raise exception in mode offline)
                    return string.Empty;
                }
                return mCom.getLoggedUserScoreXDataValue(pScoreXDataId);
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: get logged user score extended data value failed (" + e + ").");
                resetAfterError(ErrorCode.SCORE);                
            }

            return null;
        }

        /// <summary>
        /// Get the trainees of the currently logged user
        /// </summary>
        protected MbUserSet getLoggedUserTrainees()
        {
            try
            {
                if (isLoggedUserLocal())
                {
                    // always empty (raise exception in mode offline)
                    return new MbUserSet();
                }
                return mCom.getLoggedUserTrainees();
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: get logged user trainees failed (" + e + ").");
                resetAfterError(ErrorCode.OTHER);
            }

            return null;
        }

        /// <summary>
        /// Get the trainees of the currently logged user with their associated cursus
        /// </summary>
        protected MbUserSet getLoggedUserFullTrainees()
        {
            try
            {
                if (isLoggedUserLocal())
                {
                    // always empty (raise exception in mode offline)
                    return new MbUserSet();
                }
                return mCom.getLoggedUserFullTrainees();
            }
            catch (Exception e)
            {
                MbLogger.LogError("VulcanManager: get logged user full trainees failed (" + e + ").");
                resetAfterError(ErrorCode.OTHER);
            }

            return null;
        }

        /// <summary>
        /// Get the user given trainee full cursus
        /// </summary>
        protected MbCursus getLoggedUserTraineeFullCursus(MbUser pTrainee)
        {
            try
            {
                if (isLoggedUserLocal())
                {
                    // always empty (raise exception in mode offline)
                    return new MbCursus();
                }
                return mCom.getLoggedUserTraineeFullCursus(pTrainee);
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: get logged user full cursus of trainee failed (" + e + ").");
                resetAfterError(ErrorCode.CURSUS);
            }

            return null;
        }

        /// <summary>
        /// Reset related objects from an error
        /// </summary>
        private void resetAfterError(ErrorCode pError)
        {
            // deconnect current
            if (mCom != null)
            {
                // Errors while closing the old communication are ignored so the offline fallback
                // is always installed.
                try
                {
                    mCom.finalize();
                }
                catch
                {
                }
            }

            // restore most recent state
            if (pError != ErrorCode.NONE)
            {
                mLastErrorCode = pError;
            }

            // offline only
            mCom = new MbVulcanComOffline(mOfflineSite, mOfflineUsers, mOfflineCursus);
            if (initializeCom())
            {
                MbLogger.LogInfo("VulcanManager: Using " + mCom.getVersion());
            }
            else
            {
                MbLogger.LogError("VulcanManager: Failed to initialize with : " + mCom.getVersion());
            }
        }

        /// <summary>
        /// Initialize the communication
        /// </summary>
        /// <returns>True is initialized</returns>
        private bool initializeCom()
        {
            // Reinitializing clears the connection flag, the user set and the logged user, so
            // every switch of communication forces a reload of users and a new login.
            mConnected = false;
            mUsers = null;
            resetLoggedUserCache();
            // An exception from initialize propagates to the caller; startConnection catches it,
            // resetAfterError does not.
            mCom.initialize();
            return true;
        }

        /// <summary>
        /// Get the site definition (parsing objection)
        /// </summary>
        /// <returns>The site definition</returns>
        protected MbSite getSite()
        {
            try
            {
                return mCom.getSite();
            }
            catch (Exception e)
            {
                MbLogger.LogError("Vulcan.getSite: exception " + e);
                resetAfterError(ErrorCode.SITE);
                return null;
            }
        }

        /// <summary>
        /// Get the users defined for the given class id. Use the in memory copy if ar all,
        /// when it's not asked to update the users definition
        /// </summary>
        /// <param name="pUpdate">Update needed ?</param>
        /// <returns>The users definition</returns>
        protected MbUserSet getUsersByClassId(string pClassId, bool pUpdate, MbUserSet pLocalUsers)
        {
            try
            {
                // The cached set is reused unless an update is asked; it is shared by all getUsers
                // methods, so it may hold users of another class or group.
                if (pUpdate || mUsers == null)
                {
                    mUsers = mCom.getUsersByClassId(pClassId);
                    if (pLocalUsers != null)
                    {
                        // Local users are appended to the set from the service; a repeated update
                        // refetches first, so they are not appended twice.
                        mUsers.Values.AddRange(pLocalUsers.Values);
                    }
                }
                return mUsers;
            }
            catch(Exception e)
            {
                MbLogger.LogError("Vulcan.getUsersByClassId: exception " + e);
                resetAfterError(ErrorCode.USER);
                // After falling back, the user set is reloaded from the offline files so login can
                // still work, but null is returned to report the failure; an exception here is not
                // caught.
                mUsers = mCom.getUsersByClassId(pClassId);
                if (pLocalUsers != null)
                {
                    mUsers.Values.AddRange(pLocalUsers.Values);
                }
                return null;
            }
        }
        
        /// <summary>
        /// Get the users defined for the given group id. Use the in memory copy if ar all,
        /// when it's not asked to update the users definition
        /// </summary>
        /// <param name="pUpdate">Update needed ?</param>
        /// <returns>The users definition</returns>
        protected MbUserSet getUsersByGroupId(string pGroupId, bool pUpdate, MbUserSet pLocalUsers)
        {
            try
            {
                if (pUpdate || mUsers == null)
                {
                    mUsers = mCom.getUsersByGroupId(pGroupId);
                    if (pLocalUsers != null)
                    {
                        mUsers.Values.AddRange(pLocalUsers.Values);
                    }
                }
                return mUsers;
            }
            catch (Exception e)
            {
                MbLogger.LogError("Vulcan.getUsersByGroupId: exception " + e);
                resetAfterError(ErrorCode.USER);
                mUsers = mCom.getUsersByGroupId(pGroupId);
                if (pLocalUsers != null)
                {
                    mUsers.Values.AddRange(pLocalUsers.Values);
                }
                return null;
            }
        }

        /// <summary>
        /// Get the users defined accessible by the logged in user. Use the in memory copy if ar all,
        /// when it's not asked to update the users definition
        /// </summary>
        /// <param name="pUpdate">Update needed ?</param>
        /// <returns>The users definition</returns>
        protected MbUserSet getUsers(bool pUpdate, MbUserSet pLocalUsers)
        {
            try
            {
                if (pUpdate || mUsers == null)
                {
                    mUsers = mCom.getUsers();
                    if (pLocalUsers != null)
                    {
                        mUsers.Values.AddRange(pLocalUsers.Values);
                    }
                }
                return mUsers;
            }
            catch (Exception e)
            {
                MbLogger.LogError("Vulcan.getUsers: exception " + e);
                resetAfterError(ErrorCode.USER);
                mUsers = mCom.getUsers();
                if (pLocalUsers != null)
                {
                    mUsers.Values.AddRange(pLocalUsers.Values);
                }
                return null;
            }
        }

        /// <summary>
        /// Get the users defined accessible by the loggued in user with their cursus
        /// </summary>
        protected MbUserSet getFullUsers(MbUserSet pLocalUsers)
        {
            try
            {
                // Full users are returned without being cached in mUsers on success; only the
                // fallback path stores them.
                MbUserSet lUsers = mCom.getFullUsers();
                if (pLocalUsers != null)
                {
                    lUsers.Values.AddRange(pLocalUsers.Values);
                }
                return lUsers;
            }
            catch (Exception e)
            {
                MbLogger.LogError("Vulcan.getFullUsers: exception " + e);
                resetAfterError(ErrorCode.USER);
                mUsers = mCom.getFullUsers();
                if (pLocalUsers != null)
                {
                    mUsers.Values.AddRange(pLocalUsers.Values);
                }
                return null;
            }
        }

        /// <summary>
        /// Get the next usable score id
        /// </summary>
        /// <returns></returns>
        protected string getScoreId()
        {
            try
            {
                // Score ids are only handed out under the same rule as score uploads; null means
                // skipped or failed.
                if (!isLoggedUserLocal() && mLoggedUser != null && (mLoggedUser.Profile == default(MbUserProfile) || mLoggedUser.Profile == MbUserProfile.TRAINER))
                {
                    return mCom.getScoreId();
                }
                else
                {
                    MbLogger.LogWarning("VulcanManager: get score id is forbidden for local user or when its profile is not TRAINEE - skip it");
                    return null;
                }
            }
            catch(Exception e)
            {
                MbLogger.LogError("VulcanManager: get score id failed (" + e + ").");
                resetAfterError(ErrorCode.SCORE);
            }

            return null;
        }

        /// <summary>
        /// Tells if there is a logged user
        /// </summary>
        /// <returns>True or false</returns>
        public bool hasLoggedUser()
        {
            return mLoggedUser != null;
        }

        /// <summary>
        /// Get the logged user
        /// </summary>
        /// <returns>User</returns>
        public MbUser getLoggedUser()
        {
            return mLoggedUser;
        }

        /// <summary>
        /// Tells if logged user is a local user
        /// </summary>
        /// <returns>True or false</returns>
        public bool isLoggedUserLocal()
        {
            if(mLoggedUser != null)
            {
                // With no logged user this returns false, so guards of the form
                // !isLoggedUserLocal() still need their own null check.
                if (mLoggedUser.isLocal())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reset the logged user related piece of memory
        /// </summary>
        private void resetLoggedUserCache()
        {
            mLoggedUser = null;
        }
    }
}
