/*
 * Asynchronous Vulcan database manager that changes how user-list requests are issued and adds
 * role checks for the logged user. Each of the four request overrides calls the base method with
 * its own mLocalUsers in place of the caller's pLocalUsers. The accessors read the logged user's
 * profile and call hasLoggedUser or isLoggedUserLocal before getLoggedUser.
 */
using Quarevo.Configuration;
using Quarevo.License;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;

namespace Factory.Com
{
    public class WFAsyncDatabaseManager : MbAsyncVulcanManager
    {
        public WFAsyncDatabaseManager(MbLicenseManager pLicense, MbConfiguration pConfig) : base(pLicense, pConfig)
        {
        }

        // ------------------------------------------------------------------------
        //  Requests overridding (supplementary parameters : users targets)
        // ------------------------------------------------------------------------
        public override void beginSimulatorGetUsersByClassId(string pClassId, bool pUpdate = true, MbUserSet pLocalUsers = null)
        {
            // Whatever the caller passes as pLocalUsers is dropped; the base request always
            // receives mLocalUsers. The three overrides below do the same.
            base.beginSimulatorGetUsersByClassId(pClassId, pUpdate, mLocalUsers);
        }

        public override void beginSimulatorGetUsersByGroupId(string pGroupId, bool pUpdate = true, MbUserSet pLocalUsers = null)
        {
            base.beginSimulatorGetUsersByGroupId(pGroupId, pUpdate, mLocalUsers);
        }

        public override void beginSimulatorGetUsers(bool pUpdate = true, MbUserSet pLocalUsers = null)
        {
            base.beginSimulatorGetUsers(pUpdate, mLocalUsers);
        }

        public override void beginSimulatorGetFullUsers(MbUserSet pLocalUsers = null)
        {
            base.beginSimulatorGetFullUsers(mLocalUsers);
        }

        // ------------------------------------------------------------------------
        //  Implementation accessors
        // ------------------------------------------------------------------------
        public bool isLoggedUserLocalAdministrator()
        {
            // Needs a local login as well as the LOCAL_ADMIN profile; a LOCAL_ADMIN profile on a
            // non-local login returns false.
            return isLoggedUserLocal() && (getLoggedUser().Profile == MbUserProfile.LOCAL_ADMIN);
        }

        public bool isLoggedUserTrainer()
        {
            // Both TRAINER and TRAINER_MANAGER count as trainers.
            return hasLoggedUser() && ((getLoggedUser().Profile == MbUserProfile.TRAINER) || (getLoggedUser().Profile == MbUserProfile.TRAINER_MANAGER));
        }

        public bool isLoggedUserTrainee()
        {
            return hasLoggedUser() && (getLoggedUser().Profile == MbUserProfile.TRAINEE);
        }

        /// <summary>
        /// The one user set handed to every user request above.
        /// </summary>
        protected MbUserSet mLocalUsers;
    }
}
