using Quarevo.Locale;
using UnityEngine;

/// <summary>
/// Holds the first instance as a global point of access that survives scene loads.
/// </summary>
public class WFLocaleManager : MonoBehaviour
{
    private static WFLocaleManager s_Instance;
    public static WFLocaleManager Instance { get { return s_Instance; } }

    private MbLocale mLocale;

    #region Unity Methods

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
            GameObject.DontDestroyOnLoad(Instance);
        }
        else
        { 
            Debug.LogError("Localization instance error : an instance already exist. The instance set is " +
                s_Instance.gameObject.name + ". " + gameObject.name + " will be destroyed.");
            // Only this component is destroyed; its GameObject stays in the scene.
            GameObject.Destroy(this);
        }
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Return the corresponding label. Else returns an empty string.
    /// </summary>
    /// <param name="pKey">Key.</param>
    public string this[string pKey]
    {
        get
        {
            // Throws until SetLocaleManager has been called.
            return mLocale.getValue(pKey);
        }
    }

    public static string GetValue(string pKey)
    {
        // A key with no translation returns the key itself, so missing texts show up as their key.
        return (Instance[pKey] == string.Empty ? pKey : Instance[pKey]);
    }

    public void SetLocaleManager(MbLocale pLocale)
    {
        mLocale = pLocale;
    }

    public MbLocale GetLocaleManager()
    {
        return mLocale;
    }

    #endregion

    /// <summary>
    /// Scans every WFALocalizationText objects in the scene
    /// </summary>
    public static void TranslateTextComponents()
    {
        foreach (WFALocalizationText t in MonoBehaviour.FindObjectsOfType<WFALocalizationText>())
            t.SetText();
    }
}
