/*
 * Represents one console entry. It keeps the message, stack trace and type, and maps the type to a
 * filter category. It shows a timestamped message with the first stack-trace line, and when
 * selected it passes the full entry back to its console.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Quarevo.SDK.Utilities
{
	public class DebugLine : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI _text;
		[SerializeField]
		private Image _icon;

		private string _condition;
		private string _stackTrace;
		private LogType _type;
		private LogFilterType _filter;
		private DebugConsole _parentConsole;

		internal LogFilterType LogFilterType
        {
			get
            {
				return _filter;
            }
        }

		internal void Init(DebugConsole debugConsole, string condition, string stackTrace, LogType type)
		{
			_condition = condition;
			_stackTrace = stackTrace;
			_type = type;

			// Only Warning and Log have their own categories; Error, Assert and Exception all
			// filter as Error.
			switch(type)
            {
				case LogType.Warning:
					_filter = LogFilterType.Warning;
					break;
				case LogType.Log:
					_filter = LogFilterType.Log;
					break;
                default:
					_filter = LogFilterType.Error;
					break;
            }

			_parentConsole = debugConsole;			
			_icon.sprite = debugConsole.ConsoleConfig.GetIcon(type);

			_text.text = "[" + DateTime.Now.ToString("HH:mm:ss") + "] " + condition + "\r\n" + GetFirstLine(stackTrace);
		}

		/// <summary>
		/// Cuts at the first Environment.NewLine. If none is found, or the string starts with one,
		/// the whole string comes back unchanged.
		/// </summary>
		private string GetFirstLine(string str)
		{
			int indexOfReturn = str.IndexOf(Environment.NewLine);

			if(indexOfReturn > 0)
			{
				return str.Substring(0, indexOfReturn);
			}

			return str;
		}

		public void SelectDebugLine()
		{
			_parentConsole.DisplayDetailedLog(_condition, _stackTrace);
        }
    }
}
