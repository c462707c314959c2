/*
 * Captures the process command-line arguments when the component is constructed, logs each one
 * during the singleton Awake, and lets callers test every argument against a list of Command
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quarevo.SDK.Utilities
{
	public class CommandLineArgument : ASingleton<CommandLineArgument>
	{
		[SerializeField]
		private List<CommandLineArg> m_DebugEditorArgsList = new List<CommandLineArg>();

		private string[] m_Args = Environment.GetCommandLineArgs();

		protected override void AwakeSpecific()
		{
			base.AwakeSpecific();

			if(m_Args != null)
			{
				foreach (var arg in m_Args)
				{
					Debug.Log("Commandline argument : " + arg);
				}
			}
		}

		/// <summary>
		/// Every argument is tried against every command, so one argument can fire several
		/// commands, and a repeated argument fires its command again.
		/// </summary>
		public void CheckArguments(List<Command> possibilities)
		{
			if(m_Args != null)
            {
				foreach(var arg in m_Args)
                {
					foreach(var command in possibilities)
                    {
						command.Compare(arg);
                    }
                }
            }
		}

		[Serializable]
		public class CommandLineArg
		{
			public string Argument;
			public bool Activate;
		}

	}
}
