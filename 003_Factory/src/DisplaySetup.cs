/*
 * Sets display render resolutions at startup and activates a third display when one is connected.
 * It also lets two UI transforms swap sibling order, and that order can be kept across sessions in
 * PlayerPrefs. SwapUI changes the order only in the hierarchy until SavePref stores it, and
 * LoadUIOrder restores it on the next start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplaySetup : MonoBehaviour
{

    [SerializeField] Transform _scenarioUI;
    [SerializeField] Transform _divideUI;

    // Start is called before the first frame update
    void Start()
    {
        LoadUIOrder();

        Debug.Log("displays connected: " + Display.displays.Length);

        // Display 0 gets 2048x768 by default; with three or more displays, display 2 is activated
        // and display 0 is raised to 3840x2160.
        Display.displays[0].SetRenderingResolution(2048, 768);

        if (Display.displays.Length > 2)
        {
            Display.displays[2].Activate();
            Display.displays[0].SetRenderingResolution(3840, 2160);
        }

    }

    public void SwapUI()
    {
        int scenarioIndex = _scenarioUI.GetSiblingIndex();
        int divideIndex = _divideUI.GetSiblingIndex();

        _scenarioUI.SetSiblingIndex(divideIndex);
        _divideUI.SetSiblingIndex(scenarioIndex);
    }

    public void SavePref()
    {
        PlayerPrefs.SetInt("ScenarioUIIndex", _scenarioUI.GetSiblingIndex());
        PlayerPrefs.SetInt("DivideUIIndex", _divideUI.GetSiblingIndex());
        PlayerPrefs.Save();
    }


    private void LoadUIOrder()
    {
        // Both keys must exist, so a run that never called SavePref keeps the hierarchy order.
        if (PlayerPrefs.HasKey("ScenarioUIIndex") && PlayerPrefs.HasKey("DivideUIIndex"))
        {
            int scenarioIndex = PlayerPrefs.GetInt("ScenarioUIIndex");
            int divideIndex = PlayerPrefs.GetInt("DivideUIIndex");

            _scenarioUI.SetSiblingIndex(scenarioIndex);
            _divideUI.SetSiblingIndex(divideIndex);
        }
    }

}
