/*
 * Shows localized strings in legacy UI Text or TextMeshPro components. Each looks up its key
 * through WFLocaleManager when it starts and whenever SetText is called. The shared abstract
 * SetText lets the two component kinds be refreshed alike. Update watches for a key different from
 * the last one recorded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class WFALocalizationText : MonoBehaviour
{
    public abstract void SetText();
}

public class WFLocalizationText : WFALocalizationText
{
    public string m_Key;

    private string m_Check;
    private Text m_Text;

    // Use this for initialization
    void Start()
    {
        m_Text = GetComponent<Text>();
        // Without a Text component on this object, both Start and SetText leave the text
        // untouched.
        if (m_Text != null)
        {
            m_Text.text = WFLocaleManager.GetValue(m_Key);
        }
    }

    public override void SetText()
    {
        if (m_Text != null)
        {
            m_Text.text = WFLocaleManager.GetValue(m_Key);
        }
    }

    void Update()
    {
        // m_Check starts null, so the first Update always triggers a refresh, as does any later
        // change of m_Key.
        if (!m_Key.Equals(m_Check))
        {
            // Refreshes through the manager's global translation call rather than this component's
            // SetText, then records the key so it does not repeat until m_Key changes.
            WFLocaleManager.TranslateTextComponents();
            m_Check = m_Key;
        }
    }
}

public class WFLocalizationTextMeshPro : WFALocalizationText
{
    public string m_Key;

    private string m_Check;
    private TextMeshProUGUI m_Text;

    // Use this for initialization
    void Start()
    {
        m_Text = GetComponent<TextMeshProUGUI>();
        if (m_Text != null)
        {
            m_Text.SetText(WFLocaleManager.GetValue(m_Key));
        }
    }

    public override void SetText()
    {
        if (m_Text != null)
        {
            m_Text.SetText(WFLocaleManager.GetValue(m_Key));
        }
    }

    void Update()
    {
        if (!m_Key.Equals(m_Check))
        {
            SetText();
        }
    }
}
