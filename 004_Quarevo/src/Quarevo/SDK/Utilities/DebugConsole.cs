/*
 * Turns Unity's log stream into an in-game console. Each message becomes a DebugLine under the
 * lines root, raises the count on the filter button for its category and takes that button's
 * current visibility. Buttons report toggles through onClick, and ToggleState then reapplies
 * visibility to the lines of that category. Selecting a line fills the detail panel, and Clear
 * destroys all lines and zeroes the counts.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quarevo.SDK.Utilities
{
	/// <summary>
	/// A negative execution order lets OnEnable subscribe before scripts with the default order
	/// run, so their startup logs are captured.
	/// </summary>
	[DefaultExecutionOrder(-5000)]
	public class DebugConsole : MonoBehaviour
	{
		[SerializeField]
		private Config _consoleConfig;
		[SerializeField]
		private DebugLine _consoleLinePrefab;
		[SerializeField]
		private Transform _consoleLinesRoot;
		[SerializeField]
		private TextMeshProUGUI _detailedText;
		[SerializeField]
		private ScrollRect _scrollView;
		[SerializeField]
		private ScrollRect _detailedScrollView;
		[SerializeField]
		private Color _enableColor = new Color(0.94f,0.94f,0.94f);
		[SerializeField]
		private Color _disableColor = new Color(0.79f, 0.79f, 0.79f);
		[SerializeField]
		private LogFilterButton _infoButton;
		[SerializeField]
		private LogFilterButton _warningButton;
		[SerializeField]
		private LogFilterButton _errorButton;
		private List<DebugLine> _lines = new List<DebugLine>();

		internal Config ConsoleConfig
		{
			get
			{
				return _consoleConfig;
			}
		}

		internal Color EnableColor
        {
			get
            {
				return _enableColor;
            }
        }

		internal Color DisableColor
        {
			get
            {
				return _disableColor;
            }
        }

		#region UnityMessages
		private void OnEnable()
		{
			// Removing before adding keeps a single subscription when the component is disabled
			// and re-enabled. Only OnDestroy unsubscribes, so lines keep arriving while the
			// component is disabled.
			Application.logMessageReceived -= HandleLog;
			Application.logMessageReceived += HandleLog;
			_infoButton.onClick.RemoveListener(ToggleState);
			_infoButton.onClick.AddListener(ToggleState);
			_warningButton.onClick.RemoveListener(ToggleState);
			_warningButton.onClick.AddListener(ToggleState);
			_errorButton.onClick.RemoveListener(ToggleState);
			_errorButton.onClick.AddListener(ToggleState);
		}

		private void OnDestroy()
		{
			Application.logMessageReceived -= HandleLog;
		}
		#endregion

		private void HandleLog(string condition, string stackTrace, LogType type)
		{
			var consoleLine = Instantiate(_consoleLinePrefab, _consoleLinesRoot);
			consoleLine.Init(this, condition, stackTrace, type);
			_lines.Add(consoleLine);

			// Error, Assert, Exception and any other type count under the error button, so an
			// Exception stays hidden while that filter is off.
			if(type == LogType.Log)
            {
				_infoButton.Count++;
				consoleLine.gameObject.SetActive(_infoButton.IsActive);
			}
			else if(type == LogType.Warning)
            {
				_warningButton.Count++;
				consoleLine.gameObject.SetActive(_warningButton.IsActive);
			}
			else
            {
				_errorButton.Count++;
				consoleLine.gameObject.SetActive(_errorButton.IsActive);
			}

			// The layout rebuild gives the new line its size right away. The scroll reset waits
			// until the end of the frame, and zero puts the view at its bottom, on the newest
			// line.
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
			this.ExecuteAtEndOfFrame(() => { _scrollView.normalizedPosition = Vector2.zero; });
		}

		public void Clear()
		{
            // Every child of the root is destroyed, not only the tracked lines, and filter states
            // stay as they are. A nonzero count set to zero also swaps that button's icon to the
            // disabled one.
            EventSystem.current.SetSelectedGameObject(null);

            for (int i = _consoleLinesRoot.childCount - 1; i >= 0; --i)
			{
				Destroy(_consoleLinesRoot.GetChild(i).gameObject);
			}

			_lines.Clear();

			_infoButton.Count = 0;
			_warningButton.Count = 0;
			_errorButton.Count = 0;

			_detailedText.text = "";
		}

		internal void DisplayDetailedLog(string condition, string stackTrace)
		{
			_detailedText.text = condition + "\r\n" + stackTrace;
			this.ExecuteAtNextFrame(() => { LayoutRebuilder.MarkLayoutForRebuild(_detailedText.transform as RectTransform); });
		}

		/// <summary>
		/// Runs after the button has flipped its flag, so IsActive already holds the new state,
		/// which is applied to every line of the button's category.
		/// </summary>
		private void ToggleState(LogFilterButton button)
		{
			var filteredDebugLines = _lines.FindAll(p=>p.LogFilterType == button.LogType);

			foreach (var filteredDebugLine in filteredDebugLines)
			{
				filteredDebugLine.gameObject.SetActive(button.IsActive);
			}
		}

		[Serializable]
		internal class Config
		{
			[SerializeField]
			private Sprite _infoIcon;
			[SerializeField]
			private Sprite _warnIcon;
			[SerializeField]
			private Sprite _errorIcon;

			public Sprite infoIcon
            {
				get
                {
					return _infoIcon;
                }
            }

			public Sprite warnIcon
            {
				get
                {
					return _warnIcon;
                }
            }

			public Sprite errorIcon
			{				
				get
				{
					return _errorIcon;
				}
			}

			public Sprite GetIcon(LogType type)
			{
				// Only Warning and Log have their own icons; all other types, Assert included, get
				// the error icon.
				switch (type)
				{
					case LogType.Warning:
						return warnIcon;

					case LogType.Log:
						return infoIcon;

					default:
					case LogType.Error:
					case LogType.Exception:
						return errorIcon;
				}
			}
		}
	}
}
