/*
 * Shows the current language's name and flag and cycles through the localization's available
 * languages with wrap-around at both ends. OnEnable fills the name and flag from the current
 * language. NextLanguage and PreviousLanguage look up the current index in availableLanguages, set
 * the neighbouring language, and refresh the name and flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Quarevo.Localization;

public class LanguageSelection : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI _languageSelecter = default;
    [SerializeField] Button _previousLanguage = default;
    [SerializeField] Button _nextLanguage = default;
    [SerializeField] Image _flagImage = default;

    private void OnEnable()
    {
        _languageSelecter.text = LanguageDatabase.instance.GetValue(Localization.instance.currentLanguage);
        // The flag comes from the first database language whose LanguageEnum equals the current
        // language.
        _flagImage.sprite = LanguageDatabase.instance.languages.Find(x => x.LanguageEnum.Equals(Localization.instance.currentLanguage)).Icon;
    }


    public void NextLanguage()
    {
        int currentIndex = 0;
        currentIndex = Localization.instance.availableLanguages.IndexOf(Localization.instance.currentLanguage);

        // Wraps forward: with 3 languages at index 2, 3 is not below 3, so index 0 is set; a
        // current language missing from the list gives IndexOf -1, which also leads to index 0.
        if (currentIndex + 1 < Localization.instance.availableLanguages.Count)
        {
            Localization.instance.SetLanguage(Localization.instance.availableLanguages[currentIndex+1]);
            _languageSelecter.text = LanguageDatabase.instance.GetValue(Localization.instance.currentLanguage);
        }
        else
        {
            Localization.instance.SetLanguage(Localization.instance.availableLanguages[0]);
            _languageSelecter.text = LanguageDatabase.instance.GetValue(Localization.instance.currentLanguage);
        }
        _flagImage.sprite = LanguageDatabase.instance.languages.Find(x => x.LanguageEnum.Equals(Localization.instance.currentLanguage)).Icon;
    }

    public void PreviousLanguage()
    {
        int currentIndex = 0;
        currentIndex = Localization.instance.availableLanguages.IndexOf(Localization.instance.currentLanguage);
        Debug.Log(currentIndex);

        // Wraps backward: at index 0 the last entry is set; a current language missing from the
        // list gives -1 and also lands on the last entry.
        if (currentIndex - 1 >= 0)
        {
            Localization.instance.SetLanguage(Localization.instance.availableLanguages[currentIndex-1]);
            _languageSelecter.text = LanguageDatabase.instance.GetValue(Localization.instance.currentLanguage);
        }
        else
        {
            Localization.instance.SetLanguage(Localization.instance.availableLanguages[Localization.instance.availableLanguages.Count -1]);
            _languageSelecter.text = LanguageDatabase.instance.GetValue(Localization.instance.currentLanguage);
        }
        _flagImage.sprite = LanguageDatabase.instance.languages.Find(x => x.LanguageEnum.Equals(Localization.instance.currentLanguage)).Icon;
    }
}
