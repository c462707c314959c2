using System;
using System.IO;
using Quarevo.Vulcan.Object;
using Quarevo.Logger;

namespace Quarevo.Vulcan
{
	/// <summary>
	///  Connector to handle Offline communication
	/// </summary>
	public class MbVulcanComOffline : MbVulcanConnectorInterface
	{
		/// <summary>
		/// Simple passphrase
		/// </summary>
		private const string C_CRYPTO_PASS = "PLACEHOLDER_PASSPHRASE";

		/// <summary>
		/// Offline site informations
		/// </summary>
		protected MbSite mSite;

		/// <summary>
		/// Offline user informations
		/// </summary>
		protected MbUsers mUsers;

		/// <summary>
		/// Offline logged user informations
		/// </summary>
		protected MbUser mUser;

		/// <summary>
		/// Offline cursus informations
		/// </summary>
		protected MbCursus mCursus;

		/// <summary>
		/// Constructor which needs all the file path of the offline database.
		/// </summary>
		/// <param name="pSiteFilePath">Site informations file</param>
		/// <param name="pUsersFilePath">Users informations file</param>
		/// <param name="pCursusFilePath">Cursus informations file</param>
		public MbVulcanComOffline(string pSiteFilePath, string pUsersFilePath, string pCursusFilePath)
		{
			// Clear temp vars
			this.mUser = null;

			// Any failure on the three files ends the application, so a missing or unreadable file
			// never leaves a half-loaded connector behind.
			try
			{
				// Load Site informations
				string lSite = File.ReadAllText(pSiteFilePath);
				// Files are read in the order site, users, cursus; if a later read fails, the
				// earlier fields are already set but the process exits anyway.
				this.mSite = MbSite.ParseString<MbSite>(lSite);

				// Load Users informations
				string lUsers = File.ReadAllText(pUsersFilePath);
				this.mUsers = MbUsers.ParseString<MbUsers>(lUsers);

				// Load cursus informations
				string lCursus = File.ReadAllText(pCursusFilePath);
				this.mCursus = MbCursus.ParseString<MbCursus>(lCursus);
			}
			catch (Exception)
			{
				// The message names only the users file, even when the site or cursus file was the
				// one that failed.
				MbLogger.LogFatal("Cannot load offline database files (" + pUsersFilePath + ")");
				// Exiting here means the constructor never returns with mSite, mUsers or mCursus
				// left null after a load error.
				MbUtilities.ExitImmediately(true);
			}
		}

		/// <summary>
		/// Initialize (Not implemented here)
		/// </summary>
		public void initialize()
		{
		}

		/// <summary>
		/// Finalize (Not implemented here)
		/// </summary>
		public void finalize()
		{
		}

		/// <summary>
		/// Return Vulcan's version information (Not implemented here)
		/// </summary>
		/// <returns>Vulcan's verion information</returns>
		public string getVersion()
		{
			// This fixed text stands in for the server version, because there is no server to ask
			// in offline mode.
			return "Offline Database";
		}

		/// <summary>
		/// Call a keepalive to Vulcan (Not implemented here)
		/// </summary>
		/// <param name="pUser">User who has to be keep alive</param>
		public void keepAlive(MbUser pUser)
		{
		}

		/// <summary>
		/// Return a site informations
		/// </summary>
		/// <returns>Site informations</returns>
		public MbSite getSite()
		{
			return this.mSite;
		}

		/// <summary>
		/// Get user by class id (returns all users here)
		/// </summary>
		/// <param name="pClassId">Class Id</param>
		/// <returns>List of user by class id</returns>
		public MbUserSet getUsersByClassId(string pClassId)
		{
			// The class and group identifiers are ignored; every offline user is returned.
			return this.getUsers();
		}

		/// <summary>
		/// Get user by group id (returns all users here)
		/// </summary>
		/// <param name="pGroupId">Group Id</param>
		/// <returns>List of user by group id</returns>
		public MbUserSet getUsersByGroupId(string pGroupId)
		{
			return this.getUsers();
		}

		/// <summary>
		/// Get users
		/// </summary>
		/// <returns>List of user</returns>
		public MbUserSet getUsers()
		{
			// This returns the loaded set itself, not a copy, so changes made by callers show up
			// in later calls.
			return this.mUsers.UserSet;
		}

		/// <summary>
		/// Get users with their cursus
		/// </summary>
		/// <returns>List of user</returns>
		public MbUserSet getFullUsers()
		{
			// This attaches the one shared offline cursus to every user, changing the stored users
			// in place before the copy is made.
			foreach (MbUser lUser in this.mUsers.UserSet)
			{
				lUser.assignCursus(this.mCursus);
			}

			// A copy is returned here, so callers can change the full users without touching the
			// loaded set, though the assignCursus change above stays.
			return MbJsonable.Copy<MbUserSet>(this.mUsers.UserSet);
		}

		/// <summary>
		/// Login the user to Vulcan
		/// </summary>
		/// <param name="pClient">Client</param>
		/// <param name="pEmail">User's email</param>
		/// <param name="pPin">User's pin</param>
		/// <returns>User information</returns>
		public MbUser loginUser(string pClient, string pEmail, string pPin)
		{
			// Logout if already login
			if (this.mUser != null)
			{
				// Any previous session is cleared first, so a failed login below leaves no user
				// logged in.
				this.logoutUser();
			}

			// mUsers can only be null if loading failed; normally the constructor exits the
			// process before that can happen.
			if (this.mUsers != null)
			{
				foreach (MbUser lUser in this.mUsers.UserSet)
				{
					// Email and pin must both match exactly, using case-sensitive ordinal string
					// comparison; the first matching user wins, and pClient is ignored.
					if (lUser.Email == pEmail && lUser.Pin == pPin)
					{
						// The stored user object itself becomes the session user, not a copy.
						this.mUser = lUser;
						return this.mUser;

					}
				}
			}

			// On no match, an empty user is returned rather than null, so callers must check its
			// contents to detect the failure.
			return new MbUser();
		}

		/// <summary>
		/// Logout the user
		/// </summary>
		public void logoutUser()
		{
			this.mUser = null;
		}

		/// <summary>
		/// Get logged user cursus
		/// </summary>
		/// <returns>user's cursus</returns>
		public MbCursus getLoggedUserCursus()
		{
			// Every user gets the same loaded cursus; the logged user is not consulted.
			return this.mCursus;
		}

		/// <summary>
		///  Send score to Vulcan. (Not implemented here)
		/// </summary>
		/// <param name="pScore">Score to send</param>
		/// <returns>Score with assigned value by Vulcan</returns>
		public MbScore sendLoggedUserScore(MbScore pScore)
		{
			// The score is returned unchanged because no server assigns values offline.
			return pScore;
		}

		/// <summary>
		/// Send score xdata to Vulcan. (Not implemented here)
		/// </summary>
		/// <param name="pScoreXData">Score xdata to send</param>
		/// <returns>Assigned value by Vulcan</returns>
		public bool sendLoggedUserScoreXData(MbScoreXData pScoreXData)
		{
			// Returns true so that offline sends always look successful to callers.
			return true;
		}

		/// <summary>
		/// Get the score xdata to Vulcan. (Not implemented here)
		/// </summary>
		/// <param name="pScoreXDataId">Score xdata id</param>
		/// <returns>score xdata informations</returns>
		public MbScoreXData getLoggedUserScoreXData(string pScoreXDataId)
		{
			return new MbScoreXData();
		}

		/// <summary>
		/// Get the score xdata to Vulcan. (Not implemented here)
		/// </summary>
		/// <param name="pScoreXDataId">Score xdata id</param>
		/// <returns>score xdata informations</returns>
		public string getLoggedUserScoreXDataValue(string pScoreXDataId)
		{
			return string.Empty;
		}

		/// <summary>
		/// Get list trainees of logged user (Not implemented here)
		/// </summary>
		/// <returns>List of his trainees</returns>
		public MbUserSet getLoggedUserTrainees()
		{
			return new MbUserSet();
		}
		
		/// <summary>
		/// Get list trainees of logged user  (Not implemented here)
		/// </summary>
		/// <returns>List of his trainees</returns>
		public MbUserSet getLoggedUserFullTrainees()
		{
			return new MbUserSet();
		}

		/// <summary>
		/// Get the full cursus of a user (Not implemented here)
		/// </summary>
		/// <param name="pTrainee">User who own the sub cursus of user</param>
		/// <returns>the full cursus of a user</returns>
		public MbCursus getLoggedUserTraineeFullCursus(MbUser pTrainee)
		{
			return new MbCursus();
		}

		/// <summary>
		/// Get generated score Id from Vulcan. (Not implemented here)
		/// </summary>
		/// <returns>Generated score Id</returns>
		public string getScoreId()
		{
			return string.Empty;
		}

		/// <summary>
		/// Send score's sampling blocks to Vulcan. (Not implemented here)
		/// </summary>
		/// <param name="pId">Score id</param>
		/// <param name="pScore">Owning score</param>
		/// <param name="pFirst">First sample index</param>
		/// <param name="pSize">Number of samples</param>
		/// <returns>Success of the operation</returns>
		public bool sendLoggedUserSamplingBlocks(string pId, MbScore pScore, int pFirst, int pSize)
		{
			// Always reports success, so the streaming loop stops after its first final send once
			// sampling is disabled.
			return true;
		}
	}
}
