using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLauncher : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Additive load keeps this scene open next to scene 1.
        SceneManager.LoadScene(1, LoadSceneMode.Additive);
    }
}
