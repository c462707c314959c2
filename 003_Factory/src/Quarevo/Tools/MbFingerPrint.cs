/*
 * Produces a machine identifier string in one of two ways. With pIsHMacSupport set, Get returns
 * the lowest-sorting Ethernet MAC address and works it out again on every call. Otherwise it runs
 * a helper executable from the streaming assets folder once, keeps that program's standard output
 * in a lazily created singleton and returns it on later calls.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Quarevo.Logger;

namespace Quarevo.Tools
{
	public class MbFingerPrint
	{
		static private readonly string C_FINGER_PRINT_FILE = "/Tools/FingerPrint/FingerPrint.exe";
		static private MbFingerPrint msSingleton = null;

		private string mValue;

		static public string Get(bool pIsHMacSupport = false)
		{
			if(pIsHMacSupport)
			{
				return GetMacAddress();
			}
			else
			{
				// The singleton is stored before initialize runs, so a failed run is not retried
				// and later calls return the empty string.
				if(msSingleton == null)
				{
					msSingleton = new MbFingerPrint();
					msSingleton.initialize();
				}

				return msSingleton.mValue;
			}
		}

		protected MbFingerPrint()
		{
			mValue = string.Empty;
		}

		protected void initialize()
		{
			try
			{
				Process     lFrintPrintProcess;

				lFrintPrintProcess = new Process();
				lFrintPrintProcess.EnableRaisingEvents = true;

				lFrintPrintProcess.StartInfo.FileName = MbUtilities.GetStreamingAssetsPath(C_FINGER_PRINT_FILE);
				lFrintPrintProcess.StartInfo.UseShellExecute = false;
				lFrintPrintProcess.StartInfo.RedirectStandardOutput = true;
				lFrintPrintProcess.StartInfo.RedirectStandardError = true;
				lFrintPrintProcess.StartInfo.CreateNoWindow = true;
				lFrintPrintProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

				lFrintPrintProcess.Start();

				// Output lines are appended with no separator, so the lines "AB" and "CD" give
				// "ABCD".
				while (lFrintPrintProcess.StandardOutput.Peek() > -1)
				{
					mValue += lFrintPrintProcess.StandardOutput.ReadLine();
				}

				lFrintPrintProcess.WaitForExit();
			}
			catch (Exception e)
			{
				MbLogger.LogError("Fail to initialize FingerPrint - " + e.ToString());
			}
		}

		/*********************
		 * Protected functions
		 *********************/
		#region
		protected static string GetMacAddress()
		{
			List<string> macAddresses = new List<string>();

			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
				{
					macAddresses.Add(nic.GetPhysicalAddress().ToString().Replace(":", ""));
				}
			}

			// Sorting makes the choice independent of the order in which interfaces are listed.
			// When no Ethernet interface exists, the result is an empty string.
			macAddresses.Sort();

			return (macAddresses.Count == 0 ? string.Empty : macAddresses[0]);
		}

		#endregion
	}
}
