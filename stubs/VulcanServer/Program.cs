// A plain stand-in for the training-management server "Vulcan" and its sign-in service (not a
// rebuild): VulcanServer <port> [dataFolder] answers on http://127.0.0.1:<port>/ until stopped.
using System;
using System.IO;
using System.Threading;

namespace VulcanServer
{
	public static class Program
	{
		public static int Main(string[] pArgs)
		{
			int lPort;
			if (pArgs.Length < 1 || !int.TryParse(pArgs[0], out lPort))
			{
				Console.Error.WriteLine("usage: VulcanServer <port> [dataFolder]   (default 003_Factory/Assets/Config/Offline)");
				return 2;
			}
			string lFolder = pArgs.Length > 1 ? pArgs[1] : "003_Factory/Assets/Config/Offline";
			using (var lServer = new VulcanStandIn(lPort, lFolder))
			{
				Console.WriteLine("Vulcan stand-in on " + lServer.Url + ", data from " + Path.GetFullPath(lFolder) + " (Ctrl+C stops it)");
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
