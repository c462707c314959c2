using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Quarevo.Configuration;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.NetworkLink.TCP;
using Quarevo.Tools;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The TCP link between the GUI (server) and the Simu (client), both made from the [Network]
	/// section of an INI file as the two contexts make them, on loopback.
	/// </summary>
	public class NetworkLinkTests
	{
		internal static bool WaitFor(System.Func<bool> pCondition, int pMs = 5000)
		{
			var lWatch = Stopwatch.StartNew();
			while (!pCondition() && lWatch.ElapsedMilliseconds < pMs) Thread.Sleep(10);
			return pCondition();
		}

		private static double Silence(MbNetworkLink pLink) { return ((MbLifetimeTimer)Engine.Get(pLink, "mTimer")).getTime(); }

		[Fact]
		public void ServerAndClientConnectExchangeMessagesPingAndSeeTheOtherGo()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				int lPort = TestHost.FreePort();
				var lConfig = new MbConfiguration();
				lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Network/link.ini");
				lConfig.setKeyValue("Network", "serverPort", lPort);

				var lServer = new MbTCPAsyncServer(lConfig);
				var lClient = new MbTCPAsyncClient(lConfig);
				// The Simu pings after 300 ms of silence instead of 10 s, so that the test is short.
				TestHost.SetField(lClient, "C_ALIVE_SEND_TIME", 300.0);
				try
				{
					lServer.startConnection();
					lClient.startConnection();
					Assert.True(WaitFor(() => lServer.isConnected() && lClient.isConnected()));

					Assert.True(lClient.sendMessage(MbNetworkMessage.BuildMessage(7, new KeyValuePair<string, object>("text", "héllo"))));
					Assert.True(WaitFor(() => lServer.hasMessage(7)));
					Assert.Equal("héllo", lServer.popMessage(7).getDataAsString("text"));

					Assert.True(lServer.sendMessage(MbNetworkMessage.BuildMessage(8, new KeyValuePair<string, object>("values", new[] { 3, 4 }))));
					Assert.True(WaitFor(() => lClient.hasMessage(8)));
					Assert.Equal(new List<object> { 3, 4 }, lClient.popMessage(8).getDataAsObject("values"));
					Assert.False(lClient.hasMessages());

					// No data for 1.5 s: the client's pings reach the server and its pongs come back,
					// each resetting the silence of the side that receives it.
					Thread.Sleep(1500);
					Assert.True(Silence(lServer) < 1000 && Silence(lClient) < 1000);

					lServer.stopConnection();
					Assert.True(WaitFor(() => !lClient.isConnected()));
				}
				finally
				{
					lServer.stopConnection();
					lClient.stopConnection();
				}
				Assert.False(lClient.isConnected());
			}
		}
	}
}
