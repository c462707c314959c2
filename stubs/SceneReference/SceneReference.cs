// Stand-in for the outside SceneReference utility: a scene asset picked in the inspector, kept by
// its path.
using System;
using UnityEngine;

[Serializable]
public class SceneReference
{
    [SerializeField]
    private string m_ScenePath = string.Empty;

    public SceneReference() { }
    public SceneReference(string pScenePath) { m_ScenePath = pScenePath; }

    public string ScenePath { get { return m_ScenePath; } set { m_ScenePath = value; } }

    public static implicit operator string(SceneReference pReference) { return pReference.ScenePath; }
    public override string ToString() { return m_ScenePath; }
}
