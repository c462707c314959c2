using TMPro;
using UnityEngine;

namespace Quarevo.Localization
{
	/// <summary>
	/// Shows Localization's value for its key on the TextMeshPro text beside it, and again each
	/// time the language is loaded or changes.
	/// </summary>
	[RequireComponent(typeof(TMP_Text))]
	public class LocalizationTextMeshPro : MonoBehaviour
	{
		[SerializeField]
		private string m_Key;

		private TMP_Text m_Text;

		public string key => m_Key;

		private void Awake()
		{
			m_Text = GetComponent<TMP_Text>();
		}

		private void OnEnable()
		{
			if (Localization.instance != null)
			{
				Localization.instance.OnLanguageChange.AddListener(SetText);
				Localization.AddOnLanguageLoadedEvent(SetText);
			}
			SetText();
		}

		private void OnDisable()
		{
			if (Localization.instance != null)
			{
				Localization.instance.OnLanguageChange.RemoveListener(SetText);
				Localization.RemoveOnLanguageLoadedEvent(SetText);
			}
		}

		public void SetKey(string key)
		{
			m_Key = key;
			SetText();
		}

		public void SetText()
		{
			if (m_Text == null || Localization.instance == null) return;
			m_Text.text = Localization.GetValue(m_Key);
		}
	}
}
