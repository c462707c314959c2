/*
 * Builds a Vulcan manager from the offline INI configuration and a licence whose Vulcan URL points
 * at a free loopback port where nothing listens. The connection therefore fails, and every later
 * request is answered from the offline files. Each request is asynchronous: a begin call posts its
 * answer under an operation id, and Result polls for that id and pops it. The test follows the
 * GUI's path: site, users of a class, login, then the logged user's cursus, which it checks is the
 * one attached to that user.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Factory.Com;
using Quarevo.Configuration;
using Quarevo.License;
using Quarevo.Logger;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The GUI's Vulcan manager when no server answers: it falls back to the offline files named
	/// in [Database] and serves the site, its classes, the users and the cursus from them.
	/// </summary>
	public class VulcanOfflineTests
	{
		/// <summary>
		/// Fails the test if WaitFor gives up before a message for this operation arrives, then
		/// pops that message typed as T.
		/// </summary>
		private static T Result<T>(MbAsyncVulcanManager pManager, MbAsyncVulcanOperation pId)
		{
			Assert.True(NetworkLinkTests.WaitFor(() => pManager.hasMessage(pId)));
			return pManager.popMessage<T>(pId);
		}

		[Fact]
		public void WithNoServerTheManagerReadsTheOfflineFiles()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				// No server is started on this port, so the Vulcan URL built from it below cannot
				// be reached and startConnection returns false.
				int lPort = TestHost.FreePort();
				var lConfig = new MbConfiguration();
				lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Offline/offline.ini");
				// What a passed licence check leaves in the licence: the serial and the Vulcan part.
				var lImpl = new MbSimpleLicenseImpl();
				// SetField writes the private licence fields directly, so no licence file has to
				// be decoded.
				TestHost.SetField(lImpl, "mSerial", "SN-1");
				TestHost.SetField(lImpl, "mVulcanLicense", new MbVulcanLicense("AK-1", "o1", "http://127.0.0.1:" + lPort, false, int.MaxValue, DateTime.Now.AddDays(1)));
				var lManager = new WFAsyncDatabaseManager(new MbLicenseManager(lImpl), lConfig);

				// After a failed start the manager reports the INIT error. QuitRequested staying
				// false shows that the failure does not ask the engine to quit.
				Assert.False(lManager.startConnection());
				Assert.False(lManager.isConnected());
				Assert.Equal(MbVulcanManager.ErrorCode.INIT, lManager.getErrorCode());
				Assert.False(Engine.QuitRequested);

				lManager.beginSimulatorGetSite();
				// The site comes from the offline files, so its class set holds the offline class
				// "c1" with one user and a group "g1".
				MbClass lClass = Result<MbSite>(lManager, MbAsyncVulcanOperation.VULCAN_GET_SITE_ID).ClassSet.getById("c1");
				Assert.Equal("Sawyers", lClass.Name);
				Assert.Equal(1, lClass.UsersCount);
				Assert.Equal("Morning", lClass.GroupSet.getById("g1").Name);

				lManager.beginSimulatorGetUsersByClassId(lClass.Id);
				MbUser lUser = (MbUser)Result<MbUserSet>(lManager, MbAsyncVulcanOperation.VULCAN_GET_USERS_BY_CLASS_ID_ID)[0];
				Assert.Equal("Ann Lee", lUser.FullName);
				Assert.Equal(MbUserProfile.TRAINEE, lUser.Profile);
				Assert.Equal(MbUserLaterality.L, lUser.Laterality);

				lManager.beginLoginUser("u1", "1234");
				Assert.True(Result<bool>(lManager, MbAsyncVulcanOperation.VULCAN_USER_LOGIN_ID));
				Assert.True(lManager.isLoggedUserTrainee());

				// With a null argument the cursus asked for is the logged user's, so this call
				// must follow the successful login.
				lManager.beginGetLoggedUserCursus(null);
				MbCursus lCursus = Result<MbCursus>(lManager, MbAsyncVulcanOperation.VULCAN_USER_GET_CURSUS_ID);
				Assert.True(lCursus.Ordered);
				// Half of the offline cursus counts as done, and the current exercise is the one
				// with UId "HEADRIG_1".
				Assert.Equal(0.5, lCursus.getProgressionPercent());
				Assert.Equal("HEADRIG_1", lCursus.getCurrent().UId);
				// Assert.Same requires the manager to attach the very cursus object it returned to
				// the logged user.
				Assert.Same(lCursus, lManager.getLoggedUser().Cursus);
			}
		}
	}
}
