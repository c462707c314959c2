/*
 * Persists the input asset's binding overrides as JSON under one PlayerPrefs key, loading them
 * when the component is enabled and saving them when it is disabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SaveAndLoadCustomInputBindings : MonoBehaviour
{
    [SerializeField] protected InputActionAsset _inputActionAsset = default;

    private void OnEnable()
    {
        LoadCustomBindings();
    }

    private void OnDisable()
    {
        SaveBindings();
    }

    public void LoadCustomBindings()
    {
        // A missing key returns an empty string, which is skipped so the asset keeps its default
        // bindings.
        string rebinds = PlayerPrefs.GetString($"InputRebinds");
        if (!string.IsNullOrEmpty(rebinds))
        {
            _inputActionAsset.LoadBindingOverridesFromJson(rebinds);
        }
    }

    public void SaveBindings()
    {
        string rebinds = _inputActionAsset.SaveBindingOverridesAsJson();
        PlayerPrefs.SetString($"InputRebinds", rebinds);
        print($"Saved custom bindings are {rebinds}");
    }
}
