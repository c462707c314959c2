using Quarevo.Vulcan.Object;

namespace Quarevo.Vulcan
{
	/// <summary>
	/// Class to manage specific Vulcan communication
	/// </summary>
	public class MbVulcanCom : MbVulcanConnectorInterface
	{
		/// <summary>
		/// Connector
		/// </summary>
		protected MbVulcanConnectorInterface mConnector;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pConnector">Com connector</param>
		public MbVulcanCom(MbVulcanConnectorInterface pConnector)
		{
			// Every call on this class goes straight to this connector, so it must be non-null;
			// nothing here checks it.
			this.mConnector = pConnector;
		}

		/// <summary>
		/// Initialize Vulcan connection
		/// </summary>
		public void initialize()
		{
			// Each method below forwards to the connector with the same arguments and returns its
			// result unchanged, so online and offline behaviour is decided by whichever connector
			// was passed in.
			this.mConnector.initialize();
		}

		/// <summary>
		/// Properly close the connection to Vulcan
		/// </summary>
		public void finalize()
		{
			// The connector decides what closing means; an offline connector, for example, does
			// nothing here.
			this.mConnector.finalize();
		}

		/// <summary>
		/// Return Vulcan's version information
		/// </summary>
		/// <returns>Vulcan's verion information</returns>
		public string getVersion()
		{
			return this.mConnector.getVersion();
		}

		/// <summary>
		/// Call a keep alive on the session
		/// </summary>
		/// <param name="pUser">User who has to be keep alive</param>
		public void keepAlive(MbUser pUser)
		{
			// The user is passed through as is; whether a null user is accepted depends on the
			// connector.
			this.mConnector.keepAlive(pUser);
		}

		/// <summary>
		/// Return a site informations
		/// </summary>
		/// <returns>Site informations</returns>
		public MbSite getSite()
		{
			return this.mConnector.getSite();
		}

		/// <summary>
		/// Return a list of user by class identifier
		/// </summary>
		/// <param name="pClassId">class Id</param>
		/// <returns>List of user for a class</returns>
		public MbUserSet getUsersByClassId(string pClassId)
		{
			// Filtering by class is up to the connector; the offline connector ignores the
			// identifier and returns every user.
			return this.mConnector.getUsersByClassId(pClassId);
		}

		/// <summary>
		/// Return a list of user by group identifier
		/// </summary>
		/// <param name="pGroupId">Group Id</param>
		/// <returns>List of user for a group</returns>
		public MbUserSet getUsersByGroupId(string pGroupId)
		{
			return this.mConnector.getUsersByGroupId(pGroupId);
		}

		/// <summary>
		/// Return a list of user
		/// </summary>
		/// <returns>List of user</returns>
		public MbUserSet getUsers()
		{
			return this.mConnector.getUsers();
		}

		/// <summary>
		/// Return a list of user with all their infomations
		/// </summary>
		/// <returns>List of user with all their infomations</returns>
		public MbUserSet getFullUsers()
		{
			return this.mConnector.getFullUsers();
		}

		/// <summary>
		/// Login a user from his email and pin code.
		/// </summary>
		/// <param name="pClient">Client</param>
		/// <param name="pEmail">Email</param>
		/// <param name="pPin">Pin code</param>
		/// <returns>Logged user informations</returns>
		public MbUser loginUser(string pClient, string pEmail, string pPin)
		{
			// The result on a failed login depends on the connector; the offline one returns an
			// empty user rather than null.
			return this.mConnector.loginUser(pClient, pEmail, pPin);
		}

		/// <summary>
		/// Logout the user from the session.
		/// </summary>
		public void logoutUser()
		{
			this.mConnector.logoutUser();
		}

		/// <summary>
		/// Get logged user cursus
		/// </summary>
		/// <returns>user's cursus</returns>
		public MbCursus getLoggedUserCursus()
		{
			return this.mConnector.getLoggedUserCursus();
		}

		/// <summary>
		/// Send score to Vulcan.
		/// </summary>
		/// <param name="pScore">Score to send</param>
		/// <returns>Score with assigned value by Vulcan</returns>
		public MbScore sendLoggedUserScore(MbScore pScore)
		{
			// The returned score may be a different object from the one sent, so callers should
			// keep the returned value.
			return this.mConnector.sendLoggedUserScore(pScore);
		}

		/// <summary>
		/// Send score's extended data to Vulcan.
		/// </summary>
		/// <param name="pScoreXData">Score to send</param>
		/// <returns>Success of the operation</returns>
		public bool sendLoggedUserScoreXData(MbScoreXData pScoreXData)
		{
			return this.mConnector.sendLoggedUserScoreXData(pScoreXData);
		}

		/// <summary>
		/// Get score extended data from Vulcan.
		/// </summary>
		/// <param name="pScoreXDataId">Score extended data Id</param>
		/// <returns>Score extended data with assigned value by Vulcan</returns>
		public MbScoreXData getLoggedUserScoreXData(string pScoreXDataId)
		{
			return this.mConnector.getLoggedUserScoreXData(pScoreXDataId);
		}

		/// <summary>
		/// Get score extended data value from Vulcan.
		/// </summary>
		/// <param name="pScoreXDataId">Score extended data Id</param>
		/// <returns>Score extended data value</returns>
		public string getLoggedUserScoreXDataValue(string pScoreXDataId)
		{
			return this.mConnector.getLoggedUserScoreXDataValue(pScoreXDataId);
		}

		/// <summary>
		/// Get list trainees of logged user
		/// </summary>
		/// <returns>List of his trainees</returns>
		public MbUserSet getLoggedUserTrainees()
		{
			return this.mConnector.getLoggedUserTrainees();
		}
		
		/// <summary>
		/// Get list trainees of logged user
		/// </summary>
		/// <returns>List of his trainees</returns>
		public MbUserSet getLoggedUserFullTrainees()
		{
			return this.mConnector.getLoggedUserFullTrainees();
		}

		/// <summary>
		/// Get the full cursus of a user
		/// </summary>
		/// <param name="pTrainee">User who own the sub cursus of user</param>
		/// <returns>the full cursus of a user</returns>
		public MbCursus getLoggedUserTraineeFullCursus(MbUser pTrainee)
		{
			return this.mConnector.getLoggedUserTraineeFullCursus(pTrainee);
		}

		/// <summary>
		/// Get generated score Id from Vulcan
		/// </summary>
		/// <returns>Generated score Id</returns>
		public string getScoreId()
		{
			// The offline connector returns an empty string here, so callers should not assume a
			// usable identifier comes back.
			return this.mConnector.getScoreId();
		}

		/// <summary>
		/// Send score's sampling blocks to Vulcan.
		/// </summary>
		/// <param name="pId">Score id</param>
		/// <param name="pScore">Owning score</param>
		/// <param name="pFirst">First sample index</param>
		/// <param name="pSize">Number of samples</param>
		/// <returns>Success of the operation</returns>
		public bool sendLoggedUserSamplingBlocks(string pId, MbScore pScore, int pFirst, int pSize)
		{
			// pFirst and pSize describe a range of samples within pScore; this class forwards them
			// without checking that they fall inside the sampling data.
			return this.mConnector.sendLoggedUserSamplingBlocks(pId, pScore, pFirst, pSize);
		}
	}
}
