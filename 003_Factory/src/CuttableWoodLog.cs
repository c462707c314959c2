/*
 * Models a log made of a row of part objects that is cut one slice at a time. Start builds a
 * hidden physics copy of each part, with a Rigidbody and a convex MeshCollider. Cut hides the next
 * part and shows its copy at the same pose, then sends it off through MoveablePlank. ResetWoodLog
 * shows every part again and hides the copies. The cut counter indexes both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CuttableWoodLog : MonoBehaviour
{
    [SerializeField] private List<GameObject> _parts = new List<GameObject>();
    [SerializeField] private UnityEvent _onCutComplete = new UnityEvent();
    [SerializeField] private UnityEvent _onCutReset = new UnityEvent();
    [SerializeField] private SawmillController _sawMillController;

    private int _cut = 0;
    bool _init = false;

    List<Rigidbody> _instances = new List<Rigidbody>();

    public UnityEvent onCutComplete => _onCutComplete;

    public UnityEvent onCutReset => _onCutReset;

    public int cut => _cut;

    private void Start()
    {
        for (int i = 0; i < _parts.Count; i++)
        {
            var go = GameObject.Instantiate(_parts[i]);
            var rb = go.AddComponent<Rigidbody>();
            var coll = go.AddComponent<MeshCollider>();
            _instances.Add(rb);
            // A MeshCollider must be convex to sit on a non-kinematic Rigidbody.
            coll.convex = true;
            go.gameObject.SetActive(false);
        }
        _init = true;
    }

    private void OnEnable()
    {
        ResetWoodLog();
    }

    public void ResetWoodLog()
    {
        _cut = 0;
        for (var i = 0; i < _parts.Count; i++)
        {
            _parts[i].SetActive(true);
            // OnEnable can run before Start, when the copies do not exist yet, so the copy list is
            // only touched once Start has filled it.
            if (_init)
                _instances[i].gameObject.SetActive(false);
        }
        _onCutReset.Invoke();
    }

    void Slabbered(int i)
    {
        _parts[i].SetActive(false);
    }

    void Release(int i)
    {
        _parts[i].SetActive(false);
        _instances[i].gameObject.SetActive(true);
        _instances[i].transform.position = _parts[i].transform.position;
        _instances[i].transform.rotation = _parts[i].transform.rotation;
        _instances[i].GetComponent<MoveablePlank>().ExitPlank();
    }

    public bool Cut(bool slabberEngaged)
    {
        // With the slabber engaged, a cut at an even count first discards that part without a
        // copy; for example, at _cut 0 it hides part 0, releases part 1 and leaves _cut at 2.
        if (slabberEngaged && _cut % 2 == 0)
        {
            Slabbered(_cut);
            _cut++;
        }
        Release(_cut);
        _cut++;

        // The last part is released with the one before it, so a log of N parts completes once
        // _cut reaches at least N-1; returns true on that cut.
        if (_cut >= (_parts.Count -1))
        {
            if (_cut < _parts.Count)
                Release(_cut);
            _onCutComplete?.Invoke();
            return true;
        }
        return false;
    }
}
