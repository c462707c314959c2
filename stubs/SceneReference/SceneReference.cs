// Stand-in for the outside SceneReference utility: a scene asset picked in the inspector, kept by
// its path, that resolves to the scene's name and build index.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class SceneReference
{
    [SerializeField]
    private string m_ScenePath = string.Empty;

    public SceneReference() { }
    public SceneReference(string pScenePath) { m_ScenePath = pScenePath; }

    public string ScenePath { get { return m_ScenePath; } set { m_ScenePath = value; } }
    public string SceneName { get { return System.IO.Path.GetFileNameWithoutExtension(m_ScenePath); } }
    public int BuildIndex { get { return SceneUtility.GetBuildIndexByScenePath(m_ScenePath); } }

    public static implicit operator string(SceneReference pReference) { return pReference.ScenePath; }
    public override string ToString() { return m_ScenePath; }
}
