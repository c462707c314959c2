using System.Collections.Generic;
using Quarevo.SDK.Utilities;
using UnityEngine;

/// <summary>
/// Defines a set of scenes to be loaded. 
/// Mostly used when loading scenes from the simulator configuration.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "SceneSet", menuName = "Simulator Configuration/Scene set")]
public class SceneSet : ScriptableObject
{
    [SerializeField]
    private string              m_Id;
    
    [SerializeField]
    private List<SceneReference> m_Scenes;
    
    [SerializeField]
    private SceneReference      m_ActiveScene;
    
    /// <summary>
    /// This bool exists only to host the inspector button, which calls GenerateId by name, so
    /// renaming that method would break the button.
    /// </summary>
    [SerializeField, InspectorButton("GenerateId")]
    private bool                m_GenerateId;
    
    public string         Id => m_Id;
    public List<SceneReference>    Scenes => m_Scenes;
    /// <summary>
    /// The scene meant to be active once the set is loaded. It is kept separate from Scenes, and
    /// the shown code does not require it to be in that list.
    /// </summary>
    public SceneReference ActiveScene => m_ActiveScene;
    
    private void OnEnable()
    {
        if(string.IsNullOrEmpty(m_Id))
        {
        }
    }

    private void OnDisable()
    {
    }

    private void GenerateId()
    {
    }
}
