using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using Quarevo.License;
using Quarevo.Configuration;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;
using Quarevo.Logger;

namespace Quarevo.Vulcan
{
	/// <summary>
	///  Class to handle Vulcan communication asynchronously
	/// </summary>
	public class MbAsyncVulcanManager : MbVulcanManager
	{
		/// <summary>
		/// Thread we are currently used
		/// </summary>
		protected Thread mThread;

		/// <summary>
		/// Thread we are streaming with
		/// </summary>
		protected Thread mStreamThread;

		/// <summary>
		/// Messages
		/// </summary>
		protected Dictionary<MbAsyncVulcanOperation, object> mMessages;

		/// <summary>
		/// Constructor
		/// </summary>
		public MbAsyncVulcanManager(MbLicenseManager pLicense, MbConfiguration pConfig) : base(pLicense, pConfig)
		{
			this.mMessages = new Dictionary<MbAsyncVulcanOperation, object>();
			this.mThread = null;
			this.mStreamThread = null;
		}

		/// <summary>
		/// Determine if a command is already running
		/// </summary>
		/// <returns>Success</returns>
		public bool isBusy()
		{
			// Only one general operation can run at a time; the stream thread is tracked
			// separately and does not count as busy here.
			return null != this.mThread && this.mThread.IsAlive;
		}

		/// <summary>
		/// Determine if a stream command is already running
		/// </summary>
		/// <returns>Success</returns>
		public bool isStreamThreadBusy()
		{
			return null != this.mStreamThread && this.mStreamThread.IsAlive;
		}

		/// <summary>
		/// Simulate a keep_alive call to Vulcan
		/// </summary>
		public void beginSimulatorKeepAlive()
		{
			MbLogger.LogInfo("Trying to call beginSimulatorKeepAlive");
			// Other begin methods store their result under a fixed key, so adding throws inside the
			// worker thread if the previous result for that key was not popped first. This one replaces it.
			this.launchAsynchMethod(delegate { object lResult = keepAlive(); lock (mMessages) { mMessages[MbAsyncVulcanOperation.VULCAN_KEEP_ALIVE_ID] = lResult; } });
		}

		/// <summary>
		/// Get site informations
		/// </summary>
		public void beginSimulatorGetSite()
		{
			MbLogger.LogInfo("Trying to call beginSimulatorGetSite");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_GET_SITE_ID, getSite()); });
		}

		/// <summary>
		/// Get users by class id
		/// </summary>
		/// <param name="pClassId">Class id</param>
		/// <param name="pUpdate">executes non mandatory operations</param>
		/// <param name="pLocalUsers">local users</param>
		public virtual void beginSimulatorGetUsersByClassId(string pClassId, bool pUpdate = true, MbUserSet pLocalUsers = null)
		{
			MbLogger.LogInfo("Trying to call beginSimulatorGetUsersByClassId(" + pClassId + ", " + pUpdate + ")");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_GET_USERS_BY_CLASS_ID_ID, getUsersByClassId(pClassId, pUpdate, pLocalUsers)); });
		}

		/// <summary>
		/// Get users by group id
		/// </summary>
		/// <param name="pGroupId">Group id</param>
		/// <param name="pUpdate">executes non mandatory operations</param>
		/// <param name="pLocalUsers">local users</param>
		public virtual void beginSimulatorGetUsersByGroupId(string pGroupId, bool pUpdate = true, MbUserSet pLocalUsers = null)
		{
			MbLogger.LogInfo("Trying to call beginSimulatorGetUsersByGroupId(" + pGroupId + ", " + pUpdate + ")");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_GET_USERS_BY_GROUP_ID_ID, getUsersByGroupId(pGroupId, pUpdate, pLocalUsers)); });
		}

		/// <summary>
		/// Get users
		/// </summary>
		/// <param name="pUpdate">executes non mandatory operations</param>
		/// <param name="pLocalUsers">local users</param>
		public virtual void beginSimulatorGetUsers(bool pUpdate = true, MbUserSet pLocalUsers = null)
		{
			MbLogger.LogInfo("Trying to call beginSimulatorGetUsers(" + pUpdate + ")");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_GET_USERS_ID, getUsers(pUpdate, pLocalUsers)); });
		}

		/// <summary>
		/// Get full users
		/// </summary>
		/// <param name="pLocalUsers">local users</param>
		public virtual void beginSimulatorGetFullUsers(MbUserSet pLocalUsers = null)
		{
			MbLogger.LogInfo("Trying to call beginSimulatorGetFullUsers");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_GET_FULL_USERS_ID, getFullUsers(pLocalUsers)); });
		}

		/// <summary>
		/// Connect the user to Vulcan
		/// </summary>
		/// <param name="pId">User's email</param>
		/// <param name="pPassword">User's pin</param>
		public void beginLoginUser(string pId, string pPassword)
		{
			// Only the identifier is logged; the password is left out of the log line.
			MbLogger.LogInfo("Trying to call beginUserLogin(" + pId + ", Encoded PWD)");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_LOGIN_ID, loginUser(pId, pPassword)); });
		}


		/// <summary>
		/// Deconnect the user to Vulcan
		/// </summary>
		public void beginLogoutUser()
		{
			MbLogger.LogInfo("Trying to call beginUserLogout()");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_LOGOUT_ID, logoutUser()); });
		}

		/// <summary>
		/// Get the logged user cursus
		/// </summary>
		public void beginGetLoggedUserCursus(MbSimulator pSimulator)
		{
			MbLogger.LogInfo("Trying to call beginGetLoggedUserCursus()");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_CURSUS_ID, getLoggedUserCursus(pSimulator)); });
		}

		/// <summary>
		/// Send user score to Vulcan
		/// </summary>
		/// <param name="pScore">Score to send</param>
		public void beginSendLoggedUserScore(MbScore pScore)
		{
			MbLogger.LogInfo("Trying to call beginSendLoggedUserScore()");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_SEND_SCORE_ID, sendLoggedUserScore(pScore)); });
		}

		/// <summary>
		/// Send user scorings to Vulcan
		/// </summary>
		/// <param name="pId">Score id</param>
		/// <param name="pScore">Owning score</param>
		public void beginSendLoggedUserSamplingBlocks(string pId, MbScore pScore)
		{
			MbLogger.LogInfo("Trying to call beginSendLoggedUserSamplingBlocks()");

			// Streaming uses its own thread, so it can run alongside one operation started through
			// launchAsynchMethod.
			if (!this.isStreamThreadBusy())
			{
				//Start the thread
				mStreamThread = new Thread(sendDataBlocks);
				// The id and score are packed into an array because a parameterized thread start
				// takes a single object; sendDataBlocks unpacks them in the same order.
				object lParams = new object[2] {pId, pScore};

				//Asynchronous operation is starting
				addMessage(MbAsyncVulcanOperation.VULCAN_USER_START_SEND_SAMPLING_BLOCKS_ID, true);

				// The start message is added before the thread runs, so callers can see it as soon
				// as this method returns.
				mStreamThread.Start(lParams);
			}
			else
			{
				MbLogger.LogError("MbAsyncVulcanManager: Can't launch async call. Stream thread is already running.");
			}
		}

		/// <summary>
		/// Send user scorings to Vulcan
		/// </summary>
		/// <param name="pParams">Parameters</param>
		public void sendDataBlocks(object pParams)
		{
			//First, extract parameters
			System.Array lArray = (System.Array)pParams;
			// The order must match the array built in beginSendLoggedUserSamplingBlocks: index 0
			// is the id and index 1 is the score.
			string lId = (string)lArray.GetValue(0);
			MbScore lScore = (MbScore)lArray.GetValue(1);

			// This many of the newest samples are always held back while sampling is enabled. For
			// example, with 25 available from index 0, 15 are sent and 10 are kept.
			int lBufferLength = 10;       // Number of scorings to store before sending
			// The timeout is checked only once per 3 s loop, so the stop can come up to about 3 s
			// after the 20 s limit.
			int lTimeOutLimit = 20000;     // Timeout in milliseconds for the scorings sent

			int lFirstIndex = 0;
			int lNbToSend = 0;

			Stopwatch lTimeout = new Stopwatch();

			// Reopen thread until score is ready and not ending
			while (isConnected())
			{
				// Evaluate if streaming is still working
				// Time out has been reach
				if (lTimeout.IsRunning)
				{
					// The stopwatch starts only after the first block is sent, so waiting for the
					// first 10 samples never times out.
					if (lTimeout.Elapsed.TotalMilliseconds >= lTimeOutLimit)
					{
						MbLogger.LogError("Samples streaming has timed out");
						addMessage(MbAsyncVulcanOperation.VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID, false);
						break;
					}
				}

				// GetMinCount is read again on each pass, so this count grows as new samples
				// arrive. It can be zero when sampling stops with nothing new.
				lNbToSend = lScore.Sampling.GetMinCount() - lFirstIndex;
				if (!lScore.Sampling.IsEnabled)
				{
					// When sampling is disabled, everything left is sent, including the held-back
					// buffer. If the send fails, the loop tries again on the next pass.
					if (this.sendLoggedUserSamplingBlocks(lId, lScore, lFirstIndex, lNbToSend))
					{
						MbLogger.LogDebug("Last bit of data sent");
						addMessage(MbAsyncVulcanOperation.VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID, false);
						break;
					}
				}
				else if (lNbToSend >= lBufferLength)
				{
					MbLogger.LogDebug("Sending a sampling data block");
					// The return value is ignored, and lFirstIndex advances even if the send
					// failed, so those samples are not resent.
					this.sendLoggedUserSamplingBlocks(lId, lScore, lFirstIndex, lNbToSend - lBufferLength);
					int lOldFirstIndex = lFirstIndex;
					lFirstIndex += (lNbToSend - lBufferLength);

					// The stopwatch restarts only when the index moved. With exactly 10 pending,
					// nothing advances and the timeout keeps counting.
					if (lTimeout.IsRunning && lOldFirstIndex != lFirstIndex)
					{
						lTimeout.Reset();
					}
					lTimeout.Start();
				}

				// The 3 s pause sets the polling rate and adds that much delay before sending
				// resumes after new samples arrive.
				Thread.Sleep(3000);
			}
			// Stop process when the communication is lost
			if (!isConnected())
			{
				// This covers leaving the loop because the connection was lost. The timeout and
				// final-send paths add their own stop message before breaking.
				addMessage(MbAsyncVulcanOperation.VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID, false);
			}
		}

		/// <summary>
		/// Stop the sending of user scorings to Vulcan
		/// </summary>
		public void stopSendLoggedUserSamplingBlocks()
		{
			MbLogger.LogInfo("Trying to stop beginSendLoggedUserSamplingBlocks()");
			if (this.isStreamThreadBusy())
			{
				// Abort can stop the thread in the middle of a send. The stop message is added
				// here, so a stop key that was not popped makes this Add throw.
				mStreamThread.Abort();
				addMessage(MbAsyncVulcanOperation.VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID, false);
				MbLogger.LogInfo("Sending sampling data blocks was aborted");
			}
		}

		/// <summary>
		/// Send user's score extended data asynchronously
		/// </summary>
		/// <param name="pScoreXData">Score extended data</param>
		public void beginSendLoggedUserScoreXData(MbScoreXData pScoreXData)
		{
			MbLogger.LogInfo("Trying to call beginSendLoggedUserScoreXData()");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_SEND_SCORE_XDATA_ID, sendLoggedUserScoreXData(pScoreXData)); });
		}

		/// <summary>
		/// Get user's score extended data asynchronously
		/// </summary>
		/// <param name="pScoreXDataId">Score extended data</param>
		public void beginGetLoggedUserScoreXData(string pScoreXDataId)
		{
			MbLogger.LogInfo("Trying to call beginGetLoggedUserScoreXData(" + pScoreXDataId + ")");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_SCORE_XDATA_ID, getLoggedUserScoreXData(pScoreXDataId)); });
		}

		/// <summary>
		/// Get user's score extended data value asynchronously
		/// </summary>
		/// <param name="pScoreXDataId">Score extended data</param>
		public void beginGetLoggedUserScoreXDataValue(string pScoreXDataId)
		{
			MbLogger.LogInfo("Trying to call beginGetLoggedUserScoreXDataValue(" + pScoreXDataId + ")");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_SCORE_XDATA_VALUE_ID, getLoggedUserScoreXDataValue(pScoreXDataId)); });
		}

		/// <summary>
		/// Get user's trainees asynchronously
		/// </summary>
		public void beginGetLoggedUserTrainees()
		{
			MbLogger.LogInfo("Trying to call beginGetLoggedUserTrainees()");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_TRAINEES_ID, getLoggedUserTrainees()); });
		}
		
		/// <summary>
		/// Get user's full trainees asynchronously
		/// </summary>
		public void beginGetLoggedUserFullTrainees()
		{
			MbLogger.LogInfo("Trying to call beginGetLoggedUserFullTrainees()");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_FULL_TRAINEES_ID, getLoggedUserFullTrainees()); });
		}

		/// <summary>
		/// Get user's trainee full cursus
		/// </summary>
		/// <param name="pTrainee">User who own the sub cursus of user</param>
		public void beginGetLoggedUserTraineeFullCursus(MbUser pTrainee)
		{
			// pTrainee must be non-null; it is dereferenced here on the calling thread.
			MbLogger.LogInfo("Trying to call beginGetLoggedUserTraineeFullCursus(" + pTrainee.Id + ")");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_TRAINEE_FULL_CURSUS_ID, getLoggedUserTraineeFullCursus(pTrainee)); });
		}

		/// <summary>
		/// Get score id generated by Vulcan
		/// </summary>
		public void beginGetScoreId()
		{
			MbLogger.LogInfo("Trying to call beginGetScoreId()");
			this.launchAsynchMethod(delegate { addMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_SCORE_ID_ID, getScoreId()); });
		}

		/// <summary>
		/// Determine if messages are waiting
		/// </summary>
		/// <returns>Presence of messages</returns>
		public bool hasMessages()
		{
			// mMessages is a plain Dictionary written from worker threads, so it is read here
			// under its lock.
			lock (this.mMessages)
			{
				if (this.mMessages.Count > 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determine if the message is waiting
		/// </summary>
		/// <param name="pId">Message Id to read</param>
		/// <returns>Presence of the message</returns>
		public bool hasMessage(MbAsyncVulcanOperation pId)
		{
			lock (this.mMessages)
			{
				return this.mMessages.ContainsKey(pId);
			}
		}

		/// <summary>
		/// Get the message (and remove it if requested)
		/// </summary>
		/// <param name="pId">Message Id to read</param>
		/// <param name="pPop">Remove the message once read</param>
		/// <returns>Message content</returns>
		protected object getMessage(MbAsyncVulcanOperation pId, bool pPop)
		{
			lock (this.mMessages)
			{
				if (this.hasMessage(pId))
				{
					if (pPop)
					{
						// With pPop set, the message is removed, which frees its key so the same
						// operation can be started again.
						object lMessage = this.mMessages[pId];
						this.mMessages.Remove(pId);
						return lMessage;
					}
					else
					{
						return this.mMessages[pId];
					}
				}
			}

			// Returns null when there is no message. For a value-type T, the cast in readMessage
			// or popMessage then throws.
			return null;
		}

		/// <summary>
		/// Read a message
		/// </summary>
		public T readMessage<T>(MbAsyncVulcanOperation pId)
		{
			return (T) this.getMessage(pId, false);
		}

		/// <summary>
		/// Pop a message
		/// </summary>
		public T popMessage<T>(MbAsyncVulcanOperation pId)
		{
			return (T)this.getMessage(pId, true);
		}

		/// <summary>
		/// Launching an Asynch Method
		/// </summary>
		/// <param name="pThreadDelegate">Thread to launch</param>
		protected void launchAsynchMethod(ThreadStart pThreadDelegate)
		{
			// The check and the start are not atomic; two callers on different threads could both
			// pass the check.
			if (!this.isBusy())
			{
				this.mThread = new Thread(pThreadDelegate);
				this.mThread.Start();
			}
			else
			{
				// A call made while busy is only logged. No message is ever added for it, so
				// callers waiting on its key will wait forever.
				MbLogger.LogError("MbAsyncVulcanManager: Can't launch async call. Something already running.");
			}
		}

		/// <summary>
		/// Add a message under the messages lock
		/// </summary>
		private void addMessage(MbAsyncVulcanOperation pId, object pMessage)
		{
			lock (this.mMessages)
			{
				this.mMessages.Add(pId, pMessage);
			}
		}
	}
}
