/*
 * Binds one argument string to a callback, and Compare runs that callback with the string only
 * when the compared argument matches it exactly.
 */
using System;

namespace Quarevo.SDK.Utilities
{
	public class Command
	{
		private string m_Arg;
		private Action<string> m_Action;

		public Command(string arg, Action<string> action)
		{
			m_Action = action;
			m_Arg = arg;
		}

		public virtual void Compare(string arg)
		{
			if (m_Arg.Equals(arg))
			{
				m_Action?.Invoke(arg);
			}
		}
	}
}
