/*
 * Runs the GUI's Vulcan manager against a VulcanStandIn server started on a free loopback port,
 * which serves the data copied beside the test assembly. Each test builds an Online fixture that
 * starts the server, sets licence fields pointing at it, and builds the manager; disposing the
 * fixture stops both. Requests are asynchronous: a begin call posts an answer under an operation
 * id, which Result waits for and pops. The tests follow a session from connection through site,
 * users, login, cursus, score upload, keep-alive and logout to disconnection. They also check what
 * the server records (sign-ins, logged trainees, results, sessions), and that a failed request
 * drops the manager to the offline files named in offline.ini.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Factory.Com;
using Quarevo.Configuration;
using Quarevo.License;
using Quarevo.Logger;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;
using UnityEngine;
using VulcanServer;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The GUI's Vulcan manager online, against the stand-in of the training-management server on a
	/// free loopback port, serving the shipped offline data; the offline fallback reads the test data.
	/// Each test begins behind the licence: it hands in what a decoded licence would hold.
	/// </summary>
	public class VulcanOnlineTests
	{
		/// <summary>
		/// Owns one server, one host and one manager per test. Dispose stops the server before the
		/// host.
		/// </summary>
		private sealed class Online : IDisposable
		{
			/// <summary>
			/// The field initialiser runs before the constructor body, so the logging host exists
			/// before the server and the manager are built.
			/// </summary>
			public readonly TestHost Host = new TestHost(typeof(MbLogger));
			public readonly VulcanStandIn Server;
			public readonly WFAsyncDatabaseManager Manager;

			public Online()
			{
				int lPort = TestHost.FreePort();
				// The data directory is resolved under the running assembly's base directory, not
				// the working directory.
				Server = new VulcanStandIn(lPort, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VulcanData"));
				var lConfig = new MbConfiguration();
				lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Offline/offline.ini");
				var lImpl = new MbSimpleLicenseImpl();
				TestHost.SetField(lImpl, "mSerial", "SN-1");
				// Server.Url is the only link between the manager and this server.
				TestHost.SetField(lImpl, "mVulcanLicense", new MbVulcanLicense("AK-1", "site-1", Server.Url, false, int.MaxValue, DateTime.Now.AddDays(1)));
				Manager = new WFAsyncDatabaseManager(new MbLicenseManager(lImpl), lConfig);
			}

			/// <summary>
			/// Fails the test if no message for the operation arrives in WaitFor's time, then pops
			/// it typed as T.
			/// </summary>
			public T Result<T>(MbAsyncVulcanOperation pId)
			{
				Assert.True(NetworkLinkTests.WaitFor(() => Manager.hasMessage(pId)));
				return Manager.popMessage<T>(pId);
			}

			/// <summary>Opens the session, lists the users of class-1 and logs the trainee in, as the GUI's states do.</summary>
			public void LogTraineeIn()
			{
				Assert.True(Manager.startConnection());
				Manager.beginSimulatorGetUsersByClassId("class-1");
				Assert.NotNull(Result<MbUserSet>(MbAsyncVulcanOperation.VULCAN_GET_USERS_BY_CLASS_ID_ID));
				// User "1" with this password is a trainee in the served data, as the login test
				// checks.
				Manager.beginLoginUser("1", "1111");
				Assert.True(Result<bool>(MbAsyncVulcanOperation.VULCAN_USER_LOGIN_ID));
			}

			public MbCursus Cursus()
			{
				// A null argument asks for the logged user's cursus, so a login must come first.
				Manager.beginGetLoggedUserCursus(null);
				return Result<MbCursus>(MbAsyncVulcanOperation.VULCAN_USER_GET_CURSUS_ID);
			}

			public void Dispose()
			{
				Server.Dispose();
				Host.Dispose();
			}
		}

		[Fact]
		public void TheSessionOpensOnlineAndFallsBackOfflineWhenTheServerFails()
		{
			using (var lOnline = new Online())
			{
				Assert.True(lOnline.Manager.startConnection());
				Assert.True(lOnline.Manager.isConnected());
				// Opening the connection signs in to the server exactly once.
				Assert.Equal(1, lOnline.Server.getSignIns());
				lOnline.Manager.beginSimulatorGetSite();
				Assert.Equal("Class 1", lOnline.Result<MbSite>(MbAsyncVulcanOperation.VULCAN_GET_SITE_ID).ClassSet.getById("class-1").Name);

				// Once the server is gone, the next site request yields null, drops the connection
				// and sets the SITE error. The request after that is served from the offline
				// files, which hold class "c1" named "Sawyers".
				lOnline.Server.Dispose();
				lOnline.Manager.beginSimulatorGetSite();
				Assert.Null(lOnline.Result<MbSite>(MbAsyncVulcanOperation.VULCAN_GET_SITE_ID));
				Assert.False(lOnline.Manager.isConnected());
				Assert.Equal(MbVulcanManager.ErrorCode.SITE, lOnline.Manager.getErrorCode());
				lOnline.Manager.beginSimulatorGetSite();
				Assert.Equal("Sawyers", lOnline.Result<MbSite>(MbAsyncVulcanOperation.VULCAN_GET_SITE_ID).ClassSet.getById("c1").Name);
			}
		}

		[Fact]
		public void ATraineeOfTheSelectedClassLogsInAndReadsTheLearningPath()
		{
			using (var lOnline = new Online())
			{
				Assert.True(lOnline.Manager.startConnection());
				lOnline.Manager.beginSimulatorGetSite();
				MbClass lClass = lOnline.Result<MbSite>(MbAsyncVulcanOperation.VULCAN_GET_SITE_ID).ClassSet.getById("class-1");
				lOnline.Manager.beginSimulatorGetUsersByClassId(lClass.Id);
				MbUserSet lUsers = lOnline.Result<MbUserSet>(MbAsyncVulcanOperation.VULCAN_GET_USERS_BY_CLASS_ID_ID);
				// The served class has four users, and the trainee is the second of them.
				Assert.Equal(4, lUsers.Count);
				Assert.Equal("Alex Trainee", lUsers[1].FullName);

				lOnline.Manager.beginLoginUser("1", "1111");
				Assert.True(lOnline.Result<bool>(MbAsyncVulcanOperation.VULCAN_USER_LOGIN_ID));
				Assert.True(lOnline.Manager.isLoggedUserTrainee());
				// The server records the login under the user id, which logout later clears.
				Assert.True(lOnline.Server.isTraineeLoggedIn("1"));

				MbCursus lCursus = lOnline.Cursus();
				Assert.Equal("cursus-1", lCursus.Id);
				// Unlike the offline cursus, the served one is unordered and has 17 exercises,
				// with "exercise-1" as the current one.
				Assert.False(lCursus.Ordered);
				Assert.Equal(17, lCursus.Exercises.Count);
				Assert.Equal("exercise-1", lCursus.getCurrent().Id);
				Assert.Same(lCursus, lOnline.Manager.getLoggedUser().Cursus);
				Assert.True(lOnline.Manager.isConnected());
			}
		}

		[Fact]
		public void TheTraineesScoreAndSamplingAreSentUnderANewResultIdAndKept()
		{
			using (var lOnline = new Online())
			{
				lOnline.LogTraineeIn();
				MbExercise lExercise = lOnline.Cursus().Exercises[0];
				lOnline.Manager.beginGetScoreId();
				// The server hands out "result-1" as the first result id; the score is later
				// stored under it.
				string lId = lOnline.Result<string>(MbAsyncVulcanOperation.VULCAN_USER_GET_SCORE_ID_ID);
				Assert.Equal("result-1", lId);

				// The exercise as the simulation plays it: sampled, scored, then finished.
				var lScore = new MbScore(true);
				lScore.begin(MbExerciseVariation.Create(lExercise, lExercise.Steps[0].UId));
				// Three samples at times 0, 100 and 200, with every learning variable getting the
				// values 0, 1 and 2.
				for (long lTime = 0; lTime < 3; lTime++)
				{
					lScore.Sampling.addTime(lTime * 100);
					foreach (MbLearningVarSampling lVar in lScore.Sampling.LearningVarSamplingSet) lVar.addValue(lTime);
				}
				// Scores of 80 and 60 on the two learning variables lead to the kept overall score
				// of 70 asserted below, their mean.
				lScore.Sampling.LearningVarSamplingSet[0].Score = 80;
				lScore.Sampling.LearningVarSamplingSet[1].Score = 60;
				lScore.finished(MbScoreStatus.SUCCEED, lExercise.SuccessThreshold);

				// One begin call posts answers under two operation ids, start and stop, and each
				// is popped separately.
				lOnline.Manager.beginSendLoggedUserSamplingBlocks(lId, lScore);
				Assert.True(lOnline.Result<bool>(MbAsyncVulcanOperation.VULCAN_USER_START_SEND_SAMPLING_BLOCKS_ID));
				Assert.False(lOnline.Result<bool>(MbAsyncVulcanOperation.VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID));
				lOnline.Manager.beginSendLoggedUserScore(lScore);
				// The manager answers with the same score object it was given.
				Assert.Same(lScore, lOnline.Result<MbScore>(MbAsyncVulcanOperation.VULCAN_USER_SEND_SCORE_ID));
				// The server stores the result under the id taken from beginGetScoreId.
				Assert.Equal(lId, (string)lOnline.Server.getResults()[0]["id"]);

				// Reading the cursus again shows what the server kept: the exercise status, and a
				// first try carrying the result id, cursus, step and per-variable scores.
				MbExercise lRead = lOnline.Cursus().Exercises[0];
				Assert.Equal(MbProgressionStatus.SUCCEED, lRead.Status);
				MbScore lKept = lRead.getVariationTries()[0];
				Assert.Equal(lId, lKept.Id);
				Assert.Equal("cursus-1", lKept.CursusId);
				Assert.Equal(lExercise.Steps[0].Id, lKept.ExerciseStepId);
				Assert.Equal(70f, lKept.Score);
				Assert.Equal(MbScoreStatus.SUCCEED, lKept.Status);
				Assert.Equal(80f, lKept.LearningVars.getByUId(lExercise.LearningVars[0].UId).Score);
				Assert.Equal(60f, lKept.LearningVars.getByUId(lExercise.LearningVars[1].UId).Score);
			}
		}

		[Fact]
		public void TheSessionIsKeptAliveThenLoggedOut()
		{
			using (var lOnline = new Online())
			{
				lOnline.LogTraineeIn();
				lOnline.Manager.beginSimulatorKeepAlive();
				// Keep-alive leaves the connection and the logged user unchanged, and the cursus
				// can still be read.
				Assert.True(lOnline.Result<bool>(MbAsyncVulcanOperation.VULCAN_KEEP_ALIVE_ID));
				Assert.True(lOnline.Manager.isConnected());
				Assert.Equal("1", lOnline.Manager.getLoggedUser().Id);
				Assert.NotNull(lOnline.Cursus());

				lOnline.Manager.beginLogoutUser();
				Assert.True(lOnline.Result<bool>(MbAsyncVulcanOperation.VULCAN_USER_LOGOUT_ID));
				Assert.False(lOnline.Manager.hasLoggedUser());
				Assert.False(lOnline.Server.isTraineeLoggedIn("1"));

				// Stopping the connection closes one session on the server; the count is taken
				// first because earlier calls may already have opened sessions.
				int lSessions = lOnline.Server.getSessionCount();
				lOnline.Manager.stopConnection();
				Assert.Equal(lSessions - 1, lOnline.Server.getSessionCount());
				Assert.False(lOnline.Manager.isConnected());
			}
		}
	}
}
