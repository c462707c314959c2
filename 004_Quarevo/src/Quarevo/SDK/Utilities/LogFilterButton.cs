/*
 * Drives one log-category toggle of the debug console. It shows a message count as text and icon,
 * and Toggle flips an enabled flag, recolors the button from the console's colors and notifies
 * listeners with itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quarevo.SDK.Utilities
{
	internal enum LogFilterType
    {
		Log,
		Warning,
		Error
    }

	public class LogFilterButton : MonoBehaviour
	{
		[SerializeField]
		private Button _button;
		[SerializeField]
		private TextMeshProUGUI _text;
		[SerializeField]
		private LogFilterType _type;
		[SerializeField]
		private Image _image;
		[SerializeField]
		private Sprite _enableIcon;
		[SerializeField]
		private Sprite _disableIcon;
		[SerializeField]
		private DebugConsole _console;
		public UnityEvent<LogFilterButton> onClick = new UnityEvent<LogFilterButton>();

		private bool _enabled = true;
		private int _count;

		public int Count
        {
			get
            {
				return _count;
            }
			// Text and icon refresh only on a change. Going from 0 to 1 shows "1" and the enable
			// icon, and going back to 0 shows the disable icon.
			set
            {
				if(_count != value)
                {
					_count = value;
					_text.text = _count.ToString();
					_image.sprite = _count > 0 ? _enableIcon: _disableIcon;
				}
			}
        }

		public bool IsActive
        {
			get
            {
				return _enabled;
            }
        }

		internal LogFilterType LogType
        {
			get
            {
				return _type;
			}
        }

		private void Start()
        {
			// Toggle reads the console's colors, so when none is assigned this parent lookup must
			// find one.
			if(!_console)
            {
				_console = GetComponentInParent<DebugConsole>();
			}
        }

		public void Toggle()
		{
            EventSystem.current.SetSelectedGameObject(null);

            // The flag flips before onClick fires, so listeners see the new state. The ColorBlock
            // struct has to be copied, edited and assigned back.
            _enabled = !_enabled;
			ColorBlock cb = _button.colors;
			cb.normalColor = _enabled ? _console.EnableColor : _console.DisableColor;
			_button.colors = cb;
			onClick?.Invoke(this);
		}
	}
}
