/*
 * Logs how many displays are connected at startup, then activates the third display and sets
 * rendering resolutions for the first and third, or quits if fewer than three exist.
 */
using UnityEngine;

public class MultiDisplay : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        Debug.Log("displays connected: " + Display.displays.Length);
        // Index 2 is the third display, so a second screen alone is not enough.
        if (Display.displays.Length > 2)
        {
            Display.displays[2].Activate();
            Display.displays[0].SetRenderingResolution(2048, 768);
            Display.displays[2].SetRenderingResolution(1920, 1080);
        }
        else
        {
            Debug.LogError("No secondary screen found");
            Application.Quit();
        }
    }
}
