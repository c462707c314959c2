using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Holds the list of candidate controls. The list is emptied on both show and hide, so each opening
/// starts empty.
/// </summary>
public class PopupMultipleInputs : MonoBehaviour
{
    [SerializeField] Transform _candidatesRootTransform = default;
    [SerializeField] GameObject _candidatePrefab = default;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnDisable()
    {
        DestroyAllCandidates();
    }

    private void OnEnable()
    {
        DestroyAllCandidates();
    }

    [ContextMenu("Destroy candidates")]
    public void DestroyAllCandidates()
    {
        // Destroy waits until the end of the frame, so changing the children while looping over
        // them does not break the loop.
        foreach(Transform candidate in _candidatesRootTransform)
        {
            Destroy(candidate.gameObject);
        }
    }

    public void AddCandidate(InputControl control, UnityEngine.InputSystem.Samples.RebindUI.RebindActionUI rebindActionUI)
    {
        GameObject newCandidate = Instantiate(_candidatePrefab);
        // Assigning the parent keeps the prefab's local position and scale, so the layout places it.
        newCandidate.transform.SetParent(_candidatesRootTransform, false);
        newCandidate.GetComponent<MultipleInputsCandidate>().Init(control, this, rebindActionUI);
    }
}
