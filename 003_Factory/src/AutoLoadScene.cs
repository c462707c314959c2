/*
 * Loads the configured simulation and GUI scenes additively and then makes one of them the active
 * scene. On Awake, the first instance becomes a static singleton. It queues each scene whose load
 * flag is set, logs the scenes already open, and starts an async load for every queued name not
 * among them. It then asks for either the simulation or the GUI scene to become active.
 * SetSceneActiveASync switches at once if the scene is loaded; otherwise it starts one polling
 * coroutine, which holds the single pending-activation slot until it succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine;

public class AutoLoadScene : MonoBehaviour
{
    private static AutoLoadScene s_Instance;

    [SerializeField]
    private string m_Simu;
    [SerializeField]
    private bool m_LoadSimu;
    [SerializeField]
    private bool m_SetSimuActive;
    [SerializeField]
    private string m_GUI;
    [SerializeField]
    private bool m_LoadGUI;
    [SerializeField]
    private bool m_SetUIActive;

    private Coroutine m_AsyncSceneActivation;
    private List<string> m_SceneToLoad = new List<string>();

    /// <summary>
    /// Both accessors return null while no instance has run Awake.
    /// </summary>
    public static string Simu { get { return s_Instance?.m_Simu; } }
    public static string GUI { get { return s_Instance?.m_GUI; } }

    private IEnumerator LoadSceneAsync(string scene)
    {
        var asyncLoad = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        Debug.Log($"Scene {scene} loaded");
    }

    protected void Awake()
    {
        // A later instance removes only this component, not its GameObject, so the first instance
        // keeps the scene list and activation state.
        if (s_Instance) { Destroy(this); return; }
        s_Instance = this;

        if(m_LoadSimu) m_SceneToLoad.Add(m_Simu);
        if(m_LoadGUI) m_SceneToLoad.Add(m_GUI);
        
        var scenes = new List<Scene>();
        for (int i = 0, length = SceneManager.sceneCount; i < length; i++) { scenes.Add(SceneManager.GetSceneAt(i)); }

        var currentScenes = new StringBuilder();
        currentScenes.Append($"{SceneManager.sceneCount} scenes currently loaded.");
        currentScenes.AppendLine();
        for(int i = 0; i < scenes.Count; ++i)
        {
            currentScenes.Append($"{scenes[i].name} currently loaded");
            currentScenes.AppendLine();
        }

        currentScenes.AppendLine();
        currentScenes.AppendLine();

        for(int i = 0; i < m_SceneToLoad.Count; ++i)
        {
            currentScenes.Append($"Step {i} : {m_SceneToLoad[i]}");
            currentScenes.AppendLine();
            // Find returns a default Scene when no open scene has this name, and the code treats a
            // negative buildIndex as "not open yet". A name that is already open is logged but not
            // loaded again.
            if (scenes.Find((p) => { return p.name.Equals(m_SceneToLoad[i]);}).buildIndex < 0)
            {
                currentScenes.Append($"Scene not found, loading...");
                currentScenes.AppendLine();

                StartCoroutine(LoadSceneAsync(m_SceneToLoad[i]));
            }
        }

        currentScenes.AppendLine();
        currentScenes.Append($"Total of {SceneManager.sceneCount} scene loaded");

        Debug.Log(currentScenes.ToString());

        // The simulation flag wins: when both activation flags are set, only the simulation scene
        // is requested.
        if(m_SetSimuActive) SetSceneActiveASync(m_Simu);
        else if (m_SetUIActive) SetSceneActiveASync(m_GUI);
    }

    private IEnumerator AsyncSceneActivation(string sceneName)
    {
        var active = SceneManager.GetSceneByName(sceneName);
        // The Scene handle is taken once, before the wait, and the loop polls its isLoaded each
        // frame.
        while (!active.isLoaded)
        {
            yield return null;
        }
        SceneManager.SetActiveScene(active);
        // Freeing the slot lets a later SetSceneActiveASync call start a new wait.
        m_AsyncSceneActivation = null;
    }

    /// <summary>
    /// Static, so it dereferences s_Instance; it must not be called before some instance has run
    /// Awake. Returns true when the scene was activated or a wait was started, and false when a
    /// wait is already pending.
    /// </summary>
    public static bool SetSceneActiveASync(string sceneName)
    {
        var scene = SceneManager.GetSceneByName(sceneName);
        if (scene.isLoaded)
        {
            SceneManager.SetActiveScene(scene);
        }
        else if(s_Instance.m_AsyncSceneActivation == null)
        {
            // Only one deferred activation runs at a time; the coroutine is stored so the next
            // branch can see it.
            s_Instance.m_AsyncSceneActivation = s_Instance.StartCoroutine(s_Instance.AsyncSceneActivation(sceneName));
        }
        else
        {
            return false;
        }
        
        return true;
    }
}
